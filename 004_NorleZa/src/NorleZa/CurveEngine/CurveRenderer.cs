using Microsoft.Xna.Framework;
using ToMapEditor.Xna;

namespace NorleZa.CurveEngine
{
    /// <summary>
    /// Holds the quad renderer curves draw with (set by the host that owns the device).
    /// </summary>
    public class CurveRenderer
    {
        private static CurveRenderer m_instance;

        public static CurveRenderer Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new CurveRenderer();
                return m_instance;
            }
        }

        public TexQuadRenderer m_tqr;

        /// <summary>
        /// Labels need a font, which this build has none of: nothing is drawn.
        /// </summary>
        public void DrawString(string text, Vector2 position)
        {
        }
    }
}
