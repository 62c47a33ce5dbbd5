using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorleZa.CurveEngine.CurveType
{
    /// <summary>
    /// Curve of a colour channel or alpha (0 to 255). A new one starts at 255, so a new emitter's
    /// particles are opaque white.
    /// </summary>
    public class LanreVanColorCurve : LanreVanCurve
    {
        public LanreVanColorCurve()
        {
        }

        public LanreVanColorCurve(ParticleSystem.ParticleEmiter emit, Color color)
            : base(emit, color)
        {
            foreach (LanreVanCurvePoint p in m_CurvePoint)
                p.realpositionFloat = new Vector2(p.realpositionFloat.X, 255);
            GetPointList();
        }
    }
}
