/*
 * Wraps a native MovieDef pointer together with its file name and records every constructed
 * definition in a shared static list. Releasing goes through Dispose: both the disposing and the
 * finalizer path release the native resource through Module1.ReleaseResource, null the pointer and
 * remove the object from the list. The list is created by the first constructor call.
 */
using System;
using System.Collections.Generic;
using Scaleform.GFx;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ScaleformNet
{
    public class GFXDefinition : IDisposable
    {
        /// <summary>
        /// Because this static list holds a strong reference, a listed definition stays reachable
        /// and its finalizer cannot run until Dispose removes it from the list.
        /// </summary>
        protected static List<GFXDefinition> s_definitions;
        public unsafe Scaleform.GFx.MovieDef* pMovieDef;
        public string m_fileName;

        public unsafe GFXDefinition(Scaleform.GFx.MovieDef* def, string filename)
        {
            pMovieDef = def;
            m_fileName = filename;

            //static list memeber, can't use singleton pattern w/ this anyway due to
            //construction args
            if (s_definitions == null)
            {
                s_definitions = new List<GFXDefinition>();
            }
            s_definitions.Add(this);
        }

        ~GFXDefinition()
        {
            Dispose(false);
        }

        private unsafe void Destructor()
        {
            if (pMovieDef != null)
            {
                Module1.ReleaseResource((Scaleform.GFx.Resource*)pMovieDef);
                pMovieDef = (Scaleform.GFx.MovieDef*)null;
            }
            s_definitions.Remove(this);
            GC.SuppressFinalize(this);
        }

        private unsafe void Cleanup()
        {
            if (pMovieDef != null)
            {
                Module1.ReleaseResource((Scaleform.GFx.Resource*)pMovieDef);
                pMovieDef = (Scaleform.GFx.MovieDef*)null;
            }
            s_definitions.Remove(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                if (pMovieDef != null)
                {
                    Module1.ReleaseResource((Scaleform.GFx.Resource*)pMovieDef);
                    // Nulling the pointer makes a repeated Dispose skip the native release, so the
                    // resource is released once. List.Remove simply returns false if the entry is
                    // already gone.
                    pMovieDef = (Scaleform.GFx.MovieDef*)null;
                }
                s_definitions.Remove(this);
                GC.SuppressFinalize(this);
            }
            else
            {
                Cleanup();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
