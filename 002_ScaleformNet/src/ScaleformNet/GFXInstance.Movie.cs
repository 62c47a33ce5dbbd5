using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Scaleform.GFx;

namespace ScaleformNet
{
    /// <summary>
    /// The instance's own movie: made from the definition, advanced, invoked and drawn.
    /// </summary>
    public partial class GFXInstance
    {
        public unsafe GFXInstance(GFXDefinition def)
        {
            m_def = def;
            m_fileName = def.m_fileName;
            m_scaleX = m_scaleY = m_scaleZ = 1;
            pMovie = Module1.CreateMovie(def.pMovieDef);
            float width, height;
            Module1.GetMovieDefSize(def.pMovieDef, &width, &height);
            m_width = width;
            m_height = height;
            if (s_instances == null)
                s_instances = new List<GFXInstance>();
            s_instances.Add(this);
        }

        public unsafe int CurrentFrame
        {
            get { return Module1.GetMovieCurrentFrame(pMovie); }
        }

        public unsafe int MaxFrame
        {
            get { return Module1.GetMovieFrameCount(pMovie); }
        }

        /// <summary>
        /// Moves the movie on by the given seconds; false once the movie is released.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Advance(float time)
        {
            return Module1.AdvanceMovie(pMovie, time);
        }

        /// <summary>
        /// Calls a method of the movie with copies of the values; with wantReturn the answer is
        /// returned (undefined when the method gives none), otherwise null.
        /// </summary>
        public unsafe GFXValue Invoke(string pathToMethod, List<GFXValue> vals, [MarshalAs(UnmanagedType.U1)] bool wantReturn)
        {
            int count = vals != null ? vals.Count : 0;
            Value* args = stackalloc Value[count];
            for (int i = 0; i < count; i++)
                args[i] = *vals[i].GetNativeValue();
            Value* ret = null;
            if (wantReturn)
            {
                ret = (Value*)Module1.@new(24);
                *ret = new Value();
            }
            StringANSI pathstr = new StringANSI(pathToMethod);
            Module1.InvokeMovie(pMovie, pathstr.GetNativePtr(), args, (uint)count, ret);
            ((IDisposable)pathstr).Dispose();
            return ret != null ? new GFXValue(ret, false) : null;
        }

        public unsafe void Render()
        {
            Module1.DisplayMovie(pMovie);
        }
    }
}
