/*
 * Draws the mouse cursor as a quad in world space. The mouse position in screen pixels is divided
 * by the camera ratio and then by the zoom. An offset is then added that places the view's
 * top-left corner, so the quad follows the camera. The quad is 32/zoom wide, so it keeps a steady
 * size on screen. Rotation comes from getAngle and is non-zero only in game, as Nyls, in a blow
 * state. drawPrimitive draws the primitive texture at half alpha instead, pivoting around (32,
 * 16)/zoom.
 */
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using Physicobject = ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Box2D.net;

namespace DrateLin.Controller
{
    public class FlynCursor
    {
        ControlerManager m_controlerManager;
        TextureManager m_textureManager;

        //Project only things
        public Vector2 position;
        public Texture2D sprite;
        public bool isVisible = true;

        LevelContainer m_level;

        public FlynCursor(ControlerManager cm, TextureManager tm,LevelContainer l)
        {
            m_controlerManager = cm;
            m_textureManager = tm;
            m_level = l;
        }

        /// <summary>
        /// This must run before draw, because draw binds sprite as the device texture.
        /// </summary>
        public void initialise()
        {
            sprite = m_textureManager.Load("Cursor.png");
        }

        /// <summary>
        /// Takes the mouse's offset from the screen centre and the player's offset from the camera,
        /// both scaled to screen pixels with one axis flipped. The quad is rotated by the angle of
        /// -vec.
        /// </summary>
        float getAngle(GameCamera camera)
        {
            if (m_level.GameContext.GameState == GameState.GAME && m_level.getPlayer() is DrateLin.Actor.Players.Nyls)
            {
                if (m_level.getPlayer().po.m_State == Physicobject.PlayerStates.BlowImage ||
                    m_level.getPlayer().po.m_State == Physicobject.PlayerStates.BlowImage2)
                {
                    Vector2 vec;

                    vec = (m_controlerManager.GetMousePosition() - camera.ScreenSize/2) * new Vector2(-1f, 1f);

                    vec += (m_level.getPlayer().GetCenterPosition() * new Vector2(1f, -1f) - camera.Position) * camera.m_actualRatio * camera.m_Zoom;

                    return FlynTools.getAngleFromVector(-vec);
                }
            }

            // Any other state or player type gives 0, so the cursor is drawn unrotated.
            return 0;
        }

        public void draw(RenderManager rm)
        {
            GameCamera camera = rm.Camera;
            rm.ShaderManager.SwitchShader("sprite", "normal");

            Texture2D active = sprite;
            rm.SetDeviceTexture(active);
            rm.TexQuadRenderer.Width = (int)(32f / camera.m_Zoom);
            rm.TexQuadRenderer.Height = (int)(32f / camera.m_Zoom);
            rm.TexQuadRenderer.rotation = getAngle(camera);
            rm.TexQuadRenderer.m_color = new Color(1f,1f,1f,1f);
            rm.TexQuadRenderer.m_wrapRatio = Vector2.One;

            float ratio = rm.Camera.m_actualRatio;
            Vector2 rotateCenter = new Vector2(0f, 0f);

            rm.TexQuadRenderer.m_RotateCenter = rotateCenter;


            // This is the world position of the view's top-left corner. For example, a camera at
            // (1000, 500) with a 1280×720 screen, ratio 1 and zoom 1 gives (360, -860). A mouse at
            // the screen centre then lands at (1000, -500).
            Vector3 offset = new Vector3(camera.Position.X - camera.ScreenSize.X / (2 * ratio * camera.m_Zoom), -camera.Position.Y - camera.ScreenSize.Y / (2 * ratio * camera.m_Zoom), 0);

            // This has to run before Position is set below, which reads the position field it
            // fills.
            CalculateCursorPosition(camera);

            rm.ShaderManager.applyTransition = false;

            // Position holds only the ratio-scaled mouse value, so the zoom is divided out here
            // before the offset is added.
            rm.TexQuadRenderer.Position = new Vector3(position.X,position.Y, 0) / camera.m_Zoom + offset;

            rm.ShaderManager.setCurrentShaderParams();
            rm.DrawQuad(false);
        }


        public void CalculateCursorPosition(GameCamera camera)
        {
            float ratio = camera.m_actualRatio;
            Vector2 pos = m_controlerManager.GetMousePosition();

            // The zoom is left out here because draw applies it afterwards.
            position = new Vector2((m_controlerManager.GetMousePosition().X / ratio), (m_controlerManager.GetMousePosition().Y / ratio));
        }

        public void drawPrimitive(RenderManager renderManager)
        {
            GameCamera camera = renderManager.Camera;
            renderManager.ShaderManager.SwitchShader("sprite", "normal");

            Texture2D active = renderManager.Game.TextureManager.primitive;
            renderManager.SetDeviceTexture(active);
            renderManager.TexQuadRenderer.Width = (int)(32f / camera.m_Zoom);
            renderManager.TexQuadRenderer.Height = (int)(32f / camera.m_Zoom);
            renderManager.TexQuadRenderer.rotation = getAngle(camera);
            renderManager.TexQuadRenderer.m_color = new Color(1f, 1f, 1f, 0.5f);
            Vector2 rotateCenter = new Vector2(32,16) / camera.m_Zoom;

            float ratio = renderManager.Camera.m_actualRatio;

            renderManager.TexQuadRenderer.m_RotateCenter = rotateCenter;


            Vector3 offset = new Vector3(camera.Position.X - camera.ScreenSize.X / (2 * ratio * camera.m_Zoom), -camera.Position.Y - camera.ScreenSize.Y / (2 * ratio * camera.m_Zoom), 0);

            renderManager.TexQuadRenderer.Position = new Vector3((m_controlerManager.GetMousePosition().X - ratio * 32) / (ratio*camera.m_Zoom), (m_controlerManager.GetMousePosition().Y- ratio*16) / (ratio * camera.m_Zoom), 0) + offset;
            // This position already includes the zoom, so the line below adds the offset without
            // dividing again. It also overwrites the Position set just above.
            position = new Vector2((m_controlerManager.GetMousePosition().X - ratio) / (ratio * camera.m_Zoom), (m_controlerManager.GetMousePosition().Y - ratio) / (ratio * camera.m_Zoom));
            
            renderManager.TexQuadRenderer.Position = new Vector3(position.X, position.Y, 0) + offset;

            renderManager.DrawQuad(false);
        }

    }
}
