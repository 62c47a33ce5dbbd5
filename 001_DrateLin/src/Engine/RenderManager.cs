using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NorleZa.ParticleSystem;
using ScaleformNet;
using ToMapEditor.Selectable;
using ToMapEditor.Tools;
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;
using DrateLin.Controller;
using DrateLin.Engine.Debug;
using DrateLin.Engine.Shader;

namespace DrateLin.Engine
{
    /// <summary>
    /// Draws a frame: the level's layers into the scene target, the scene through the "subtile"
    /// post-process into the final target (where the UI, HUD, stats and cursor go too), and the
    /// final target onto the back buffer. Every quad goes through the shared ShaderManager and
    /// TexQuadRenderer.
    /// </summary>
    public class RenderManager : IDisposable
    {
        public Game Game;
        public ShaderManager ShaderManager;
        public TexQuadRenderer TexQuadRenderer;
        public FlynCursor m_cursor;

        // debug displays
        public bool BoiteDeCol;
        public bool ShowCollisions;
        public bool ShowPlateforme;
        public bool infoEnable;
        public bool ScreenShot;
        public int drawCount;

        private RenderTarget2D m_sceneTarget;
        private RenderTarget2D m_finalTarget;
        private DebugCommandUI m_debugCommandUI;

        public RenderManager(Game game)
        {
            Game = game;
            TexQuadRenderer = new TexQuadRenderer(Device);
            ShaderManager = new ShaderManager(this);
            m_cursor = new FlynCursor(game.ControlerManager, game.TextureManager, game.LevelContainer);
            m_debugCommandUI = new DebugCommandUI(game);
        }

        public GraphicsDevice Device
        {
            get { return Game.GraphicsDevice; }
        }

        public GameCamera Camera
        {
            get { return Game.Camera; }
        }

        public void LoadContent()
        {
            m_cursor.initialise();
        }

        #region Frame
        public void StartScene()
        {
            drawCount = 0;
            resetDefaultSprite();
        }

        /// <summary>
        /// Binds the scene target, (re)made at the camera's screen size.
        /// </summary>
        public void SetRenderTarget()
        {
            int w = (int)Camera.ScreenSize.X;
            int h = (int)Camera.ScreenSize.Y;
            if (m_sceneTarget == null || m_sceneTarget.Width != w || m_sceneTarget.Height != h)
            {
                DisposeTargets();
                m_sceneTarget = createGFXRenderTarget(w, h);
                m_finalTarget = createGFXRenderTarget(w, h);
            }
            Device.SetRenderTarget(0, m_sceneTarget);
            Device.Clear(new Color(0f, 0f, 0f, 1f));
        }

        public void InitializeDraw()
        {
            TexQuadRenderer.InitializeDraw();
            ShaderManager.InitializeDraw();
        }

        public void ResetSamplerState()
        {
            TexQuadRenderer.ResetSamplerStates();
        }

        /// <summary>
        /// The scene through the "subtile" post-process (its parameters set by the effects) into the
        /// final target, which stays bound for the UI.
        /// </summary>
        public void DrawRenderTarget()
        {
            Device.SetRenderTarget(0, m_finalTarget);
            Game.EffectManager.Draw();
            ShaderManager.SwitchShader("subtile", "juste_subtile");
            ShaderManager.setCurrentShaderParams();
            DrawFullScreen(m_sceneTarget.GetTexture());
        }

        /// <summary>
        /// The final target onto the back buffer; saves it as a screenshot when asked.
        /// </summary>
        public void DrawRenderTargetFullscreen()
        {
            Device.SetRenderTarget(0, null);
            forceDrawFullScreen(m_finalTarget.GetTexture());
            if (ScreenShot)
            {
                ScreenShot = false;
                m_finalTarget.GetTexture().Save(PathManager.GetAppPath("ScreenShot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png"), ImageFileFormat.Png);
            }
        }
        #endregion

        #region Layers
        public void DrawBack()
        {
            Game.BackgroundManager.DrawBack();
            Game.BackgroundManager.DrawTexturedShapes();
            DrawObjects(Game.LevelContainer.m_oObjRenderList);
        }

        public void DrawFront()
        {
            Game.BackgroundManager.DrawFront();
            GameObject player = Game.LevelContainer.m_Player;
            if (player.IsInFrustrum(this))
            {
                player.Draw(this);
            }
        }

        public void DrawFrontNotBackPlayer()
        {
            DrawObjects(Game.LevelContainer.m_oObjRenderListFrontPlayer);
            Game.BackgroundManager.DrawPlayerLevelFront();
        }

        public void DrawFirstFront()
        {
            Game.BackgroundManager.DrawFirstFront();
            Game.BackgroundManager.DrawBoiteCol();
        }

        private void DrawObjects(IEnumerable<GameObject> objects)
        {
            foreach (GameObject o in objects)
            {
                if (!o.IsInFrustrum(this))
                {
                    continue;
                }
                // A pollen draws with the shader it expects to be current.
                CollectibleScore score = o as CollectibleScore;
                if (score != null)
                {
                    score.intialiseScoreShader(this);
                }
                o.Draw(this);
            }
        }

        public void DrawLoad()
        {
            forceDrawFullScreen(Game.LevelContainer.m_loadSprite);
        }

        public void DrawVideo(Texture2D frame)
        {
            forceDrawFullScreen(frame);
        }

        /// <summary>
        /// Bars of the stats display: FPS against 60, then each recorded task's last time against a
        /// 60 Hz frame. Also drives the debug console.
        /// </summary>
        public void DrawInfo()
        {
            m_debugCommandUI.Update();
            if (!infoEnable)
            {
                return;
            }
            List<float> ratios = new List<float>();
            ratios.Add(Game.m_FPS / 60f);
            foreach (StatsTask task in StatsRecorder.Instance.Tasks.Values)
            {
                ratios.Add(task.LastMilliseconds / (1000f / 60f));
            }
            ShaderManager.SwitchShader("sprite", "normal");
            ShaderManager.InitializeDraw();
            SetDeviceTexture(Game.TextureManager.primitive);
            TexQuadRenderer.ResetDefault();
            TexQuadRenderer.m_RotateCenter = Vector2.Zero;
            Vector2 topLeft = new Vector2(Camera.Position.X, -Camera.Position.Y) - Camera.GameAreaSize / (2 * Camera.m_Zoom);
            for (int i = 0; i < ratios.Count; i++)
            {
                TexQuadRenderer.Width = Math.Max(1, (int)(200 * MathHelper.Clamp(ratios[i], 0, 2) / Camera.m_Zoom));
                TexQuadRenderer.Height = (int)(8 / Camera.m_Zoom) + 1;
                TexQuadRenderer.Position = new Vector3(topLeft + new Vector2(16, 16 + 12 * i) / Camera.m_Zoom, 0);
                DrawQuad(false);
            }
        }

        public void DrawCursor()
        {
            m_cursor.draw(this);
        }
        #endregion

        #region Quads
        public void SetRenderState(FusionType fusion)
        {
            RenderState rs = Device.RenderState;
            switch (fusion)
            {
                case FusionType.PREMUL:
                case FusionType.MDL_PREMULTIPLIED_ALPHA:
                case FusionType.Premultiplied:
                    rs.AlphaBlendEnable = true;
                    rs.SeparateAlphaBlendEnabled = false;
                    rs.SourceBlend = Blend.One;
                    rs.DestinationBlend = Blend.InverseSourceAlpha;
                    break;
                case FusionType.ALPHA:
                case FusionType.ADD:
                case FusionType.ADDITIVE:
                    rs.BlendFunction = BlendFunction.Add;
                    rs.AlphaBlendEnable = true;
                    rs.SeparateAlphaBlendEnabled = true;
                    rs.SourceBlend = Blend.SourceAlpha;
                    rs.DestinationBlend = fusion == FusionType.ALPHA ? Blend.InverseSourceAlpha : Blend.One;
                    rs.AlphaSourceBlend = Blend.One;
                    rs.AlphaDestinationBlend = Blend.InverseSourceAlpha;
                    break;
            }
        }

        public void SetDeviceTexture(Texture2D texture)
        {
            ShaderManager.Texture = texture;
        }

        /// <summary>
        /// Draws the quad with the current shader's default technique, or its wireframe one.
        /// </summary>
        public void DrawQuad(bool wireFrame)
        {
            ShaderManager.SetTechnique(wireFrame);
            DrawCurrent();
        }

        public void DrawTechnique(string techniqueName)
        {
            ShaderManager.SetTechnique(techniqueName);
            DrawCurrent();
        }

        /// <summary>
        /// A particle draws with the technique its shader switch chose.
        /// </summary>
        public void DrawParticle()
        {
            DrawCurrent();
        }

        /// <summary>
        /// The score shader carries its own textures, so no sprite texture is sent.
        /// </summary>
        public void DrawCollectibleScore(string techniqueName)
        {
            ShaderManager.SetTechnique(techniqueName);
            TexQuadRenderer.DrawQuad(ShaderManager.getEffect());
            drawCount++;
        }

        private void DrawCurrent()
        {
            ShaderManager.CheckSetTexture();
            TexQuadRenderer.DrawQuad(ShaderManager.getEffect());
            drawCount++;
        }

        /// <summary>
        /// The quad state back to its defaults and the "sprite" shader current.
        /// </summary>
        public void resetDefaultSprite()
        {
            TexQuadRenderer.ResetDefault();
            ShaderManager.ResetDefault();
        }

        /// <summary>
        /// Covers the whole target with the texture, in screen space, then gives the camera's
        /// projection back.
        /// </summary>
        public void forceDrawFullScreen(Texture2D texture)
        {
            ShaderManager.SwitchShader("sprite", "normal");
            DrawFullScreen(texture);
        }

        private void DrawFullScreen(Texture2D texture)
        {
            ShaderManager.SetBaseViewProj();
            SetDeviceTexture(texture);
            Viewport vp = Device.Viewport;
            TexQuadRenderer.ResetDefault();
            TexQuadRenderer.m_RotateCenter = Vector2.Zero;
            TexQuadRenderer.Width = vp.Width;
            TexQuadRenderer.Height = vp.Height;
            TexQuadRenderer.Position = new Vector3(-vp.Width / 2f, -vp.Height / 2f, 0);
            DrawCurrent();
            ShaderManager.InitializeDraw();
        }
        #endregion

        #region Shapes
        /// <summary>
        /// The shape's triangles with the current shader. Shape points are in editor space (world Y
        /// negated); the texture tiles at its own size.
        /// </summary>
        public void DrawShape(ToMapBaseShape shape, Texture2D texture, Color color)
        {
            if (shape.m_trianglePts == null)
            {
                return;
            }
            if (texture == null)
            {
                texture = Game.TextureManager.primitive;
            }
            SetDeviceTexture(texture);
            ShaderManager.applyParameter(texture.Width, texture.Height, color, Vector2.One);
            Microsoft.Xna.Framework.Graphics.Effect e = ShaderManager.getEffect();
            e.Parameters["matW"].SetValue(Matrix.Identity);

            VertexPositionTexture[] vertices = new VertexPositionTexture[shape.m_trianglePts.Count];
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector2 p = shape.m_trianglePts[i] * new Vector2(1, -1);
                vertices[i] = new VertexPositionTexture(new Vector3(p, 0), p / new Vector2(texture.Width, texture.Height));
            }
            e.Begin();
            EffectPass pass = e.CurrentTechnique.Passes[0];
            pass.Begin();
            for (int i = 0; i + 2 < vertices.Length; i += 3)
            {
                Device.DrawUserPrimitives(PrimitiveType.TriangleStrip, vertices, i, 1);
            }
            pass.End();
            e.End();
            drawCount++;
        }

        /// <summary>
        /// A textured ground shape on screen, with the "shape" shader.
        /// </summary>
        public void DrawTexturedShape(ToMapShape shape, bool applyTransition, bool wireFrame)
        {
            if (!shape.visible || !shape.getGameAABB().Intersects(Camera.ScaledViewport))
            {
                return;
            }
            ShaderManager.SwitchShader("shape", "normal");
            ShaderManager.applyTransition = applyTransition;
            ShaderManager.setCurrentShaderParams();
            if (wireFrame)
            {
                ShaderManager.SetTechnique(true);
            }
            DrawShape(shape, shape.GetTexture(Game.GameContext.vision), shape.teinte);
        }
        #endregion

        #region Render targets
        public RenderTarget2D createGFXRenderTarget(int width, int height)
        {
            return new RenderTarget2D(Device, width, height, 1, SurfaceFormat.Color);
        }

        /// <summary>
        /// Renders the movie alone into the target, then gives the back buffer back.
        /// </summary>
        public void DrawToTexture(RenderTarget2D target, GFXAnimation animation)
        {
            Device.SetRenderTarget(0, target);
            Device.Clear(new Color(0f, 0f, 0f, 0f));
            animation.Render();
            Device.SetRenderTarget(0, null);
            InitializeDraw();
            ResetSamplerState();
        }

        private void DisposeTargets()
        {
            if (m_sceneTarget != null)
            {
                m_sceneTarget.Dispose();
                m_finalTarget.Dispose();
            }
        }
        #endregion

        public void Dispose()
        {
            DisposeTargets();
            TexQuadRenderer.Dispose();
        }
    }
}
