using Microsoft.Xna.Framework;

namespace ToMapEditor.Xna
{
    /// <summary>
    /// The editor's view. position is the centre of the view in render space (Y up, the editor's
    /// Y negated). It needs no window: loading a level reaches it through draftsEditor().
    /// </summary>
    public class Camera
    {
        private static Camera s_instance;

        public Vector2 position;
        public float zoom = 1;
        public int m_width = 800;
        public int m_height = 600;

        public static Camera Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new Camera();
                return s_instance;
            }
        }

        public Matrix View
        {
            get { return Matrix.CreateLookAt(new Vector3(position, 10), new Vector3(position, 0), Vector3.Up); }
        }

        public Matrix Projection
        {
            get { return Matrix.CreateOrthographic(m_width / zoom, m_height / zoom, 1, 100); }
        }

        /// <summary>
        /// A point of the view control in editor space (Y down), where primitives and selection
        /// boxes live; the centre of the control is (position.X, -position.Y).
        /// </summary>
        public Vector2 ScreenToWorld(int x, int y)
        {
            return new Vector2(position.X + (x - m_width / 2f) / zoom, -position.Y + (y - m_height / 2f) / zoom);
        }
    }
}
