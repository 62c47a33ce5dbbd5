using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Engine
{
    /// <summary>
    /// The game's camera. Its positions are in camera space: world X and world Y negated (a world
    /// point (x, y) is (x, -y) here). It follows TargetGame within the level's bounds, or travels to
    /// TargetCinematic in the cinematic state, zooms toward m_ExpectedZoom and shakes around
    /// m_shakeRealposition.
    /// </summary>
    public class GameCamera
    {
        /// <summary>
        /// Follow rate (per second) the camera goes back to once it has caught its target.
        /// </summary>
        private const float DefaultMvtSpeed = 10f;

        private GraphicsDevice m_device;

        public Vector2 Position;
        public Vector2 TargetGame;
        public Vector2 TargetCinematic;
        public CameraState State = CameraState.NORMAL;
        public float MvtSpeed = DefaultMvtSpeed;

        /// <summary>
        /// World rectangle (Y down) the view stays in; empty means no bounds.
        /// </summary>
        public Rectangle m_boundinglevel;

        public float m_actualRatio;

        public float m_Zoom = 1f;
        public float m_ExpectedZoom = 1f;
        public float m_ZoomStart = 1f;
        public float m_ZoomSpeed = 1f;
        public float m_ZoomTime = 1f;

        public bool m_onGameCinematic;
        public float travelTime;
        public float m_currentTravelTime;
        public Vector2 startPosition;

        public float m_amplitude;
        public float m_frequency;
        public bool m_shaking;
        public float m_shakeTime;
        /// <summary>
        /// Camera position without the shake offset.
        /// </summary>
        public Vector2 m_shakeRealposition;

        public GameCamera(GraphicsDevice device, GameConfig config, float ratio)
        {
            m_device = device;
            m_actualRatio = ratio;
        }

        /// <summary>
        /// Size of the game area in world units at zoom 1.
        /// </summary>
        public Vector2 GameAreaSize
        {
            get { return new Vector2(1280f, 720f); }
        }

        /// <summary>
        /// Size of the rendered area in pixels.
        /// </summary>
        public Vector2 ScreenSize
        {
            get { return GameAreaSize * m_actualRatio; }
        }

        /// <summary>
        /// Pixels per world unit at zoom 1.
        /// </summary>
        public float m_resolutionRatioAndScale
        {
            get { return m_actualRatio; }
        }

        /// <summary>
        /// Pixels per world unit at the current zoom.
        /// </summary>
        public float m_ResolutionZoom
        {
            get { return m_actualRatio * m_Zoom; }
        }

        public Viewport Viewport
        {
            get { return m_device.Viewport; }
        }

        /// <summary>
        /// The world rectangle (Y down) the camera sees at the current zoom.
        /// </summary>
        public Rectangle ScaledViewport
        {
            get
            {
                Vector2 size = GameAreaSize / m_Zoom;
                return new Rectangle((int)(Position.X - size.X / 2), (int)(-Position.Y - size.Y / 2), (int)size.X, (int)size.Y);
            }
        }

        /// <summary>
        /// The world rectangle the player may move in: the level's bounds widened by half the game
        /// area on each side (everything when the level has no bounds).
        /// </summary>
        public Rectangle ViewportMaxMove
        {
            get
            {
                if (m_boundinglevel.IsEmpty)
                {
                    return new Rectangle(int.MinValue / 2, int.MinValue / 2, int.MaxValue, int.MaxValue);
                }
                int w = (int)GameAreaSize.X / 2;
                int h = (int)GameAreaSize.Y / 2;
                return new Rectangle(m_boundinglevel.X - w, m_boundinglevel.Y - h, m_boundinglevel.Width + 2 * w, m_boundinglevel.Height + 2 * h);
            }
        }

        /// <summary>
        /// World to clip space, the view centred on Position (as ShaderManager.SetBaseViewProj, but
        /// for the camera's view of the world).
        /// </summary>
        public Matrix ViewProj
        {
            get
            {
                Vector3 target = new Vector3(Position.X, -Position.Y, 0);
                Vector2 size = GameAreaSize / m_Zoom;
                return Matrix.CreateLookAt(target + new Vector3(0, 0, -1), target, -Vector3.Up) * Matrix.CreateOrthographic(size.X, size.Y, -1f, 1f);
            }
        }

        /// <summary>
        /// The game target is the given world point (the player's centre).
        /// </summary>
        public void SetViewportPosition(Vector2 worldPosition)
        {
            TargetGame = worldPosition * new Vector2(1, -1);
        }

        public void Reset()
        {
            State = CameraState.NORMAL;
            m_onGameCinematic = false;
            MvtSpeed = DefaultMvtSpeed;
            m_Zoom = m_ExpectedZoom = m_ZoomStart = 1f;
            m_ZoomTime = 1f;
            travelTime = 0;
            m_currentTravelTime = 0;
            m_shaking = false;
            m_shakeTime = 0;
            m_boundinglevel = new Rectangle();
        }

        public void Update(float seconds)
        {
            m_ZoomTime = Math.Min(1f, m_ZoomTime + seconds * m_ZoomSpeed);
            m_Zoom = MathHelper.Lerp(m_ZoomStart, m_ExpectedZoom, m_ZoomTime);

            if (State == CameraState.CINEMATIC)
            {
                // Travels from startPosition to the target in travelTime seconds, then holds it.
                if (travelTime > 0 && m_currentTravelTime < travelTime)
                {
                    m_currentTravelTime = Math.Min(travelTime, m_currentTravelTime + seconds);
                    float t = m_currentTravelTime / travelTime;
                    m_shakeRealposition = new Vector2(MathHelper.Lerp(startPosition.X, TargetCinematic.X, t), MathHelper.Lerp(startPosition.Y, TargetCinematic.Y, t));
                }
                else
                {
                    m_shakeRealposition = TargetCinematic;
                }
            }
            else
            {
                Vector2 target = ClampToLevel(TargetGame);
                Vector2 gap = target - m_shakeRealposition;
                m_shakeRealposition += gap * Math.Min(1f, MvtSpeed * seconds);
                if ((target - m_shakeRealposition).Length() < 1f)
                {
                    MvtSpeed = DefaultMvtSpeed;
                }
            }

            Vector2 shake = Vector2.Zero;
            if (m_shaking)
            {
                m_shakeTime += seconds;
                double phase = 2 * Math.PI * m_frequency * m_shakeTime;
                shake = new Vector2((float)Math.Sin(phase), (float)Math.Cos(phase * 1.3)) * m_amplitude;
            }
            else
            {
                m_shakeTime = 0;
            }
            Position = m_shakeRealposition + shake;
        }

        /// <summary>
        /// Moves a camera-space point so the view stays inside m_boundinglevel; a level smaller than
        /// the view is centred on that axis.
        /// </summary>
        private Vector2 ClampToLevel(Vector2 p)
        {
            if (m_boundinglevel.IsEmpty)
            {
                return p;
            }
            Vector2 half = GameAreaSize / (2 * m_Zoom);
            Rectangle b = m_boundinglevel;
            return new Vector2(ClampAxis(p.X, b.X, b.Width, half.X), -ClampAxis(-p.Y, b.Y, b.Height, half.Y));
        }

        private static float ClampAxis(float v, int start, int length, float half)
        {
            if (length < 2 * half)
            {
                return start + length / 2f;
            }
            return MathHelper.Clamp(v, start + half, start + length - half);
        }
    }
}
