/*
 * On each SetParams, this shader sends the player's center position relative to appelSize, so the
 * effect knows where the player stands within that rectangle.
 */
using Microsoft.Xna.Framework;

using ToMapEditor.Selectable;
using NorleZa.ParticleSystem;

using DrateLin.Actor;

namespace DrateLin.Engine.Shader.Shaders
{
    /// <summary>
    /// Shader pour le flash des GRD appel quand flyn passe devant
    /// </summary>
    class GrdAppel:ShaderBase
    {
        public Rectangle appelSize;
        
        public GrdAppel():base()
        {
            m_defaultTechniqueName = "Textured";
        }

        public override void SetParams()
        {
            base.SetParams();
            flynPosition();
        }

        public void flynPosition()
        {
            Vector2 posFlyn = new Vector2(0.5f);
            Rectangle realAppel = new Rectangle(appelSize.X, appelSize.Y, appelSize.Width, appelSize.Height);
            // Each axis is (center - origin) / size. For example, a center X of 150 with X 100 and
            // Width 200 gives 0.25. Values fall outside 0..1 when the player is outside the
            // rectangle.
            posFlyn.X = (this.LevelLoader.getPlayer().GetCenterPosition().X - realAppel.X) / realAppel.Width;
            posFlyn.Y = (this.LevelLoader.getPlayer().GetCenterPosition().Y - realAppel.Y) / realAppel.Height;
            m_effect.Parameters["flyn_posinappel"].SetValue(posFlyn);
        }
    }
}
