using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Drafts;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable.Trigger;
using ToMapEditor.Tools;

namespace ToMapEditor.Xna
{
    /// <summary>
    /// Draws the level through one shared quad renderer and hands out the textures the objects draw
    /// with.
    /// </summary>
    public class EditorRenderManager
    {
        private static EditorRenderManager s_instance;
        private EditorTextureManager m_textureManager = new EditorTextureManager();

        public TexQuadRenderer m_tqr;

        public static EditorRenderManager Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new EditorRenderManager();
                return s_instance;
            }
        }

        public Texture2D loadSprite(string filename)
        {
            return m_textureManager.loadSprite(filename);
        }

        /// <summary>
        /// The editor's texture folder, searched first for a texture, by its file name.
        /// </summary>
        public string getWorkspacePath(string filename)
        {
            return PathManager.GetContentPath("Textures\\" + Path.GetFileName(filename.Replace('\\', Path.DirectorySeparatorChar)));
        }

        /// <summary>
        /// The visible frame in editor space.
        /// </summary>
        public Rectangle GetCadre()
        {
            Camera c = Camera.Instance;
            Vector2 topLeft = c.ScreenToWorld(0, 0);
            return new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)(c.m_width / c.zoom) + 1, (int)(c.m_height / c.zoom) + 1);
        }

        /// <summary>
        /// The background's texture for the current vision, loaded from its files on first use.
        /// </summary>
        public Texture2D PrepareTexture(Background b)
        {
            if (TestRenderer.Instance.EnableOverdrawMode)
                return TestRenderer.Instance.RectangleDrawPrimitive;
            if (b.sprite == null && !string.IsNullOrEmpty(b.filenameFullpath))
            {
                b.sprite = loadSprite(b.filenameFullpath);
                b.SpriteSize = new Vector2(b.sprite.Width, b.sprite.Height);
            }
            if (!TestRenderer.Instance.DayVision && b.sprite_subtile == null && !string.IsNullOrEmpty(b.nightFilenameFullpath))
                b.sprite_subtile = loadSprite(b.nightFilenameFullpath);
            if (!TestRenderer.Instance.DayVision && b.sprite_subtile != null)
                return b.sprite_subtile;
            return b.sprite ?? TestRenderer.Instance.RectangleDrawPrimitive;
        }

        public Texture2D SelectPlateformeTexture(Vision_Layer vl)
        {
            switch (vl)
            {
                case Vision_Layer.DAY:
                    return TestRenderer.Instance.RectangleDayPrimitive;
                case Vision_Layer.NIGHT:
                    return TestRenderer.Instance.RectangleNightPrimitive;
                default:
                    return TestRenderer.Instance.RectangleDrawPrimitive;
            }
        }

        /// <summary>
        /// One frame: the camera's matrices, then every object of the level, then the wind currents.
        /// </summary>
        public void Render(ListSaveData lsd)
        {
            m_tqr.View = Camera.Instance.View;
            m_tqr.Proj = Camera.Instance.Projection;
            foreach (ToMapEditor.Selectable.Selectable s in lsd.getElementsAsSelectables())
            {
                Draw(s);
            }
            foreach (draftsEditor d in lsd.Drafts)
            {
                d.Draw();
            }
        }

        private void Draw(ToMapEditor.Selectable.Selectable s)
        {
            if (s is PhysicObject)
                ((PhysicObject)s).Draw();
            else if (s is Background)
                ((Background)s).Draw(1);
            else if (s is TriggerGeneric)
                ((TriggerGeneric)s).Draw(1);
            else if (s is EditorParticule)
                ((EditorParticule)s).Draw();
            else if (s is ToMapBaseShape)
            {
                ToMapBaseShape shape = (ToMapBaseShape)s;
                shape.draw(shape.getSprite() ?? TestRenderer.Instance.RectangleDrawPrimitive, shape.teinte);
            }
            else if (s is Plateforme)
                DrawBox(s, SelectPlateformeTexture(((Plateforme)s).m_visionLayer));
            else
                DrawBox(s, TestRenderer.Instance.TriggerPrimitive);
        }

        /// <summary>
        /// Platforms, world tags and sound emitters have no Draw of their own: a quad on their box.
        /// </summary>
        private void DrawBox(ToMapEditor.Selectable.Selectable s, Texture2D texture)
        {
            m_tqr.Texture = texture;
            m_tqr.Width = s.primitive.Width;
            m_tqr.Height = s.primitive.Height;
            m_tqr.rotation = s.rotation;
            m_tqr.Position = new Vector3(s.primitive.X, -s.primitive.Y, 0);
            m_tqr.Draw(s.isSelected);
        }
    }
}
