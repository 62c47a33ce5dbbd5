using ToMapEditor.Xna;

namespace NorleZa.ParticleEngine
{
    /// <summary>
    /// Holds the quad renderer particles draw with (set by the host that owns the device) and
    /// counts the particles drawn.
    /// </summary>
    public class ParticleSystemeRenderer
    {
        private static ParticleSystemeRenderer m_instance;

        public static ParticleSystemeRenderer Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new ParticleSystemeRenderer();
                return m_instance;
            }
        }

        public TexQuadRenderer m_tqr;

        public int m_NbTiculesLiving;
    }
}
