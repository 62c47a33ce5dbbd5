/*
 * Shows where a particle emitter sits as a small square marker, shifted by the camera position
 * times the object's scroll speed. The marker texture is read from disk on the first draw and kept
 * in sprite, which stays out of XML and the property grid. Clone leaves sprite null, so each copy
 * loads its own. GetBox and Draw apply the same shift, so the marker is picked where it is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Tools;
using ToMapEditor.Xna;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Editor particule : shows in editor the emitter position.
    /// </summary>
    public class EditorParticule : ToMapEditor.Selectable.DrawableSelectable
    {

        [XmlIgnore, Browsable(false)]
        public Texture2D sprite;


        public EditorParticule()
            : base()
        {
            sprite = null;
            this.primitive = new Rectangle(0, 0, 0, 0);
            this.name = "";
            m_layer = Layer.FRONT;
        }
        public EditorParticule(Texture2D texture, Vector2 p)
            : base()
        {
            this.sprite = texture;
            // The position is truncated to whole pixels and the size comes from the texture: p =
            // (10.7, 20.2) with a 16×16 texture gives Rectangle(10, 20, 16, 16).
            this.primitive = new Rectangle((int)p.X, (int)p.Y, texture.Width, texture.Height);
            this.name = "";
            m_layer = Layer.FRONT;
        }


        /// <summary>
        /// Only layer, box, tag and scroll speed are carried over; the name goes back to empty.
        /// </summary>
        public override object Clone()
        {
            //We don't want sprite to be saved
            EditorParticule p = new EditorParticule();

            p.m_layer = this.m_layer;
            p.primitive = this.primitive;
            p.Tag = this.Tag;
            p.m_scrollSpeed = this.m_scrollSpeed;

            return p;
        }
        public Texture2D GetDrawingTexture(GraphicsDevice g, Vision_Layer v)
        {
            // Loads particule.png from the application's Content folder on the first call, then
            // returns the cached texture on later calls.
            if (sprite == null)
            {
                string p = PathManager.GetAppPath("Content\\Textures\\particule.png");
                sprite = Texture2D.FromFile(ToMapEditor.Xna.TestRenderer.Instance.GDC.GraphicsDevice, p);
            }

            return sprite;
        }
        public Rectangle GetBox()
        {
            // Worked example: primitive (100, 50, 16, 16), scroll speed 0.5 and camera at (40, 20)
            // give X = 100 + 20 = 120 and Y = 50 − 16 − 10 = 24.
            Rectangle box = this.primitive;
            box.X = (int) (primitive.X + m_scrollSpeed * ToMapEditor.Xna.Camera.Instance.position.X);
            box.Y = (int)(primitive.Y - primitive.Height - m_scrollSpeed * ToMapEditor.Xna.Camera.Instance.position.Y) ;
            return box;
        }

        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed, bool FullContain)
        {

            // FullContain is not passed on, so any overlap counts as a hit.
            this.findSelect(collid, ref found, ctrlPressed, EPressed);
        }
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            if (collid.Intersects(this.GetBox()) && !found)
            {
                if (!EPressed && !m_Selectable)
                    return;
                m_Selectable = true;
                if (ctrlPressed)
                {
                    this.isSelected = true;
                    ToMapEditor.Xna.EditorUpdater.Instance.m_SelectedObject.Add(this);
                }
                else
                {
                    this.isSelected = !this.isSelected;
                }
                found = true;
            }
            else
            {
                if (ctrlPressed)
                {
                    this.onUnselect();
                }
            }
        }
        /// <summary>
        /// Draws the emitter marker in the editor, tinted by its layer.
        /// </summary>
        public void Draw()
        {
           ToMapEditor.Xna.TexQuadRenderer tqr = ToMapEditor.Xna.EditorRenderManager.Instance.m_tqr;
            Texture2D t = GetDrawingTexture(ToMapEditor.Xna.TestRenderer.Instance.GDC.GraphicsDevice, Vision_Layer.DAY);
            // The ratio is the box size over SpriteSize, so a 32×32 box over a 16×16 sprite size
            // repeats the texture twice on each axis.
            tqr.m_wrapRatio = new Vector2(primitive.Width, primitive.Height)/SpriteSize;
            tqr.SelectRenderType(this.wrapTexture);
            // Layers other than these three keep whatever tint teinte already holds.
            if (m_layer == Layer.BACK)
                teinte = Color.Green;
            if(m_layer == Layer.FRONT)
                teinte = Color.Red;
            if( m_layer == Layer.FIRSTFRONT)
                teinte = Color.Blue;
            tqr.m_color = teinte;
            tqr.Texture = t;
            // The quad is two pixels wider and two pixels taller than the box.
            tqr.Width = primitive.Width+2;
            tqr.Height = primitive.Height+2;
            Vector2 scale = new Vector2(1f, 1f);
            tqr.worldScaleVector = scale;
            tqr.rotation = this.rotation;
            // Applies the same shift as GetBox, with Y negated for the renderer: −(primitive.Y −
            // scroll speed × camera Y).
            Vector3 pos = new Vector3(primitive.X + m_scrollSpeed * ToMapEditor.Xna.Camera.Instance.position.X,
                -primitive.Y + m_scrollSpeed * ToMapEditor.Xna.Camera.Instance.position.Y,
                0);
            tqr.Position = pos;
            tqr.Draw(isSelected);
            // The renderer is shared through EditorRenderManager, so the ratio is reset before the
            // next object draws with it.
            tqr.m_wrapRatio = Vector2.One;
            
        }
    }
}
