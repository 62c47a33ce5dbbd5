using Microsoft.Xna.Framework.Graphics;

namespace NorleZa.CurveEngine
{
    /// <summary>
    /// Curve view settings: which curves are drawn (bits matched against each curve's
    /// ValidateCode), the view zoom and the sprite lines are drawn with.
    /// </summary>
    public class LanreVanCurveControler
    {
        private static LanreVanCurveControler m_instance;

        public static LanreVanCurveControler Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new LanreVanCurveControler();
                return m_instance;
            }
        }

        public int drawCode;

        public float m_CurveScale = 1f;

        public Texture2D m_whiteSprite;
    }
}
