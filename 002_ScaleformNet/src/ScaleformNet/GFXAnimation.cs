/*
 * Wraps a GFXInstance as an animation that can tell when playback sits on its final frame. It also
 * records that playback has looped once an advance starts from that frame.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace ScaleformNet
{
    public partial class GFXAnimation : GFXInstance
    {
        // ----- PROPERTIES -----

        public bool IsLastFrame
        {
            // Frames are compared as zero-based indices, so with MaxFrame 10 the last frame is 9.
            // The result is marshalled as a one-byte bool.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return CurrentFrame == (MaxFrame - 1); }
        }
        public bool HasLooped
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_hasLooped; }
        }

        // ----- CONSTUCTOR -----

        public GFXAnimation(GFXDefinition def) : base(def) { }

        // ----- API FUNCTIONS -----

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Advance(float time)
        {
            // The check runs before base.Advance, so the flag is set only when the advance starts
            // on the last frame. For example, with MaxFrame 10 it is set when CurrentFrame is 9 at
            // call time.
            if (CurrentFrame == (MaxFrame - 1))
            {
                m_hasLooped = true;
            }

            return base.Advance(time);
        }

        public string GetCurrentAnimationName()
        {
            return m_currentAnimation;
        }

        // ---------- PRIVATE DATA ----------
        string                   m_currentAnimation;
        List<string>            m_animations;
        bool                    m_hasLooped;
    };
}
