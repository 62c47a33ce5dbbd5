/*
 * Adapts an editor background for the game: it works out where the background sits on screen under
 * the camera and whether it is visible, and sorts backgrounds using the editor background's
 * ordering. When enabled, it can render its animation into its own render target, whose texture
 * then replaces the editor background's sprites. Disposing releases the animation and that render
 * target.
 */
using System;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Graphics;
using ScaleformNet;
using DrateLin.Actor;

namespace DrateLin.Engine.Background
{
    using Background = ToMapEditor.Selectable.Background;
    /// <summary>
    /// A Background is an element that is drawn behind anything else.
    /// </summary>
    public class GameBackground : IComparable, iRenderTargetUser, IDisposable
    {
        public bool m_visible = true;
        public bool m_isinFrustrum = false;
        
        public Background m_EditorBg;
        public GFXAnimation m_apm;

        public Rectangle inGameBoundingRect;
        public float m_outOfScreenTime;
        public float m_fakeScrollSpeed;
        public Vector2 m_PositionFloat;
        public float m_randomShader;
        public RenderTarget2D m_myTarget;

        public bool Alive;

        public bool m_firstUpdate = false;

          //constructor
        public GameBackground(Background bg)
        {
            // Alive is true only when the editor background names an animation file.
            Alive = !String.IsNullOrEmpty(bg.apmFilename);
            m_firstUpdate = true;
            m_EditorBg = bg;
            m_PositionFloat = m_EditorBg.realpositionFloat;
            m_randomShader = FlynTools.RandomBetween(0.0f, 1.0f);
        }

        //determine if background is in camera frustrum
        public bool isInFrustrum(GameCamera camera)
        {
            Background bg = m_EditorBg;
            Rectangle AABB = bg.getAABB();

            Vector2 gameCameraPos = camera.Position;
            // Scroll speed scales the camera offset for parallax, and the int casts truncate
            // toward zero. For example, with AABB (100, 300, w, 50), speed 0.5 and camera (40,
            // 40), X = 100 + 20 = 120 and Y = 300 − 50 − 20 = 230.
            Vector2 ingamePos = new Vector2((float)(int)((float)AABB.X + bg.m_scrollSpeed * gameCameraPos.X), (float)(int)((float)AABB.Y - AABB.Height - bg.m_scrollSpeed * gameCameraPos.Y));

            inGameBoundingRect = new Rectangle((int)ingamePos.X, (int)ingamePos.Y, AABB.Width, AABB.Height);
            // The result is cached in m_isinFrustrum, and inGameBoundingRect is refreshed as a
            // side effect.
            m_isinFrustrum = camera.ScaledViewport.Intersects(inGameBoundingRect);
            return m_isinFrustrum;
        }

        public virtual bool update(float dt)
        {
            // The base implementation does nothing and reports false, so subclasses override it.
            return false;
        }

        public int CompareTo(object obj)
        {
            // The cast throws if obj is not a GameBackground.
            return m_EditorBg.CompareTo(((GameBackground)obj).m_EditorBg);
        }


        #region IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // There is no finalizer here, so resources are only released on the disposing path.
            if (disposing)
            {
                if (m_apm != null)
                    m_apm.Dispose();
                clearTarget();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion



        internal void clearTarget()
        {
            // Setting the field to null lets DrawToTexture create a fresh target later.
            if (m_myTarget != null && !m_myTarget.IsDisposed)
            {
                m_myTarget.Dispose();
                m_myTarget = null;
            }
        }

        public Vector3 Position()
        {
            // The AABB centre X maps to x and the centre Y maps to z. Width / 2 uses integer
            // division.
            return new Vector3(m_EditorBg.getAABB().X + m_EditorBg.getAABB().Width / 2, 0, m_EditorBg.getAABB().Y + m_EditorBg.getAABB().Height / 2);
        }


        public void DrawToTexture(RenderManager rm)
        {
            if (m_apm != null && m_EditorBg.RenderToTexture)
            {
                // The centre is a fraction of the animation size, so (0.5, 0.5) on a 200×100
                // animation gives (100, 50).
                m_apm.SetPosition(m_EditorBg.animationCenter.X * m_apm.Width, m_EditorBg.animationCenter.Y * m_apm.Height);
                m_apm.SetRotation(0.0f);
                m_apm.SetScale(1.0f, 1.0f);
                // The target is created lazily at the animation's size and reused on later calls.
                if (m_myTarget == null)
                    m_myTarget = rm.createGFXRenderTarget(m_apm.Width, m_apm.Height);
                rm.DrawToTexture(m_myTarget, m_apm);

                m_EditorBg.sprite_subtile = m_EditorBg.sprite = m_myTarget.GetTexture();
            }
        }
    }
}
