using System;
using System.Runtime.InteropServices;

namespace ScaleformNet
{
    /// <summary>
    /// The animation being played and the movie's size in pixels.
    /// </summary>
    public partial class GFXAnimation
    {
        public int Width
        {
            get { return (int)m_width; }
        }

        public int Height
        {
            get { return (int)m_height; }
        }

        /// <summary>
        /// Goes to the animation's label and plays it. Asking again for the current animation starts
        /// it over only when restart is true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetAnimation(string name, [MarshalAs(UnmanagedType.U1)] bool restart)
        {
            if (!restart && name == m_currentAnimation)
                return true;
            m_currentAnimation = name;
            StringANSI label = new StringANSI(name);
            bool ret = Module1.GotoMovieLabel(pMovie, label.GetNativePtr());
            ((IDisposable)label).Dispose();
            return ret;
        }
    }
}
