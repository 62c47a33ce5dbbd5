/*
 * Wraps a native Movie and keeps transform values such as position, rotation, scale and size in
 * managed fields. Variable calls turn the path into a temporary StringANSI, pass its native
 * pointer to a Module1 helper and then dispose it. GetInstanceFromMovie maps a bare Movie pointer
 * back to its wrapper by searching the static s_instances list. Cleanup runs from Dispose and from
 * the finalizer, and only when Tools.CanDispose allows it. It releases the movie, removes the
 * instance from the list and disposes the GFXDefinition only when no other listed instance shares
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scaleform.GFx;
using Scaleform.Render;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ScaleformNet
{
    public partial class GFXInstance : IDisposable
    {
        protected unsafe Scaleform.GFx.Movie* pMovie;
        protected unsafe Scaleform.Render.ContextImpl.MovieDisplayDup* hMovieDisplay;
        protected float m_positionX, m_positionY, m_positionZ;
        protected float m_rotationX, m_rotationY, m_rotationZ;
        protected float m_scaleX, m_scaleY, m_scaleZ;
        protected float m_width, m_height;
        protected GFXDefinition m_def;
        /// <summary>
        /// GetInstanceFromMovie and the shared-definition check in Cleanup both search this list.
        /// An instance takes itself off the list in Cleanup.
        /// </summary>
        protected static List<GFXInstance> s_instances;
        public string m_fileName;

        ~GFXInstance()
        {
            Dispose(false);
        }

        private void Destructor()
        {
            Cleanup();
            System.GC.SuppressFinalize(this);
        }

        private unsafe void Cleanup()
        {
            // When Tools.CanDispose returns false, nothing is released: the movie pointer, the
            // list entry and the definition all stay as they were.
            if (Tools.CanDispose())
            {
                //are there any other instances referring to this definition?
                //if not, delete the definition
                bool sharedDef = false;
                if (m_def != null)
                {
                    // The scan runs before this instance leaves the list and skips itself
                    // explicitly. Example: A and B share definition D. Disposing A finds B, so D
                    // survives; disposing B afterwards finds no other holder and disposes D.
                    foreach (GFXInstance i in s_instances)
                    {
                        if (i != this && i.m_def == m_def)
                        {
                            sharedDef = true;
                            break;
                        }
                    }
                }
                // The movie is released before the definition may be disposed below. The pointer
                // is nulled so that a second Cleanup skips the release.
                if(pMovie != null)
                {
                    Module1.ReleaseMovie(pMovie);
                    pMovie = (Scaleform.GFx.Movie*)null;
                }

                //try to remove from list
                s_instances.Remove(this);

                //destroy definition
                if (!sharedDef)
                {
                    if(m_def != null)
                    {
                        m_def.Dispose();
                        m_def = null;
                    }
                }
            }
        }

        //rotations are given in radians and stored in degrees
        public void SetRotation(float x, float y, float z)
        {
            // Example: x = π/2 gives 1.5708 × 180 / 3.14159 = 90 degrees. Only the stored fields
            // change; nothing here touches the native movie.
            m_rotationX = (float)(x * 180.0 / (float)Math.PI);
            m_rotationY = (float)(y * 180.0 / (float)Math.PI);
            m_rotationZ = (float)(z * 180.0 / (float)Math.PI);
        }

        public void SetRotation(float z)
        {
            m_rotationZ = (float)(z * 180.0 / (float)Math.PI);
        }

        public void SetPosition(float x, float y, float z)
        {
            m_positionX = x;
            m_positionY = y;
            m_positionZ = z;
        }

        /// <summary>
        /// Leaves m_positionZ at its earlier value, just as the one-argument SetRotation leaves X
        /// and Y unchanged.
        /// </summary>
        public void SetPosition(float x, float y)
        {
            m_positionX = x;
            m_positionY = y;
        }

        public void SetScale(float x, float y)
        {
            m_scaleX = x;
            m_scaleY = y;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Update(float time)
        {
            // Returns whatever Advance returns for the given time.
            return Advance(time);
        }

        public unsafe GFXValue GetVariable(string path)
        {
            StringANSI pathstr = new StringANSI(path);
            // The result is allocated here and owned by the returned GFXValue, which deletes this
            // storage when it is disposed.
            Scaleform.GFx.Value* ret = (Scaleform.GFx.Value*)Module1.@new(24);
            if (ret != null)
                *ret = new Scaleform.GFx.Value();
            Module1.GetMovieVariable(pMovie, ret, pathstr.GetNativePtr());
            if(pathstr != null)
                ((IDisposable)pathstr).Dispose();
            return new GFXValue(ret, false);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetVariable(string path, GFXValue val)
        {
            StringANSI pathstr = new StringANSI(path);
            // A path that the movie does not report as available is never set, and the method
            // returns false instead.
            if(Module1.IsMovieVariableAvailable(pMovie, pathstr.GetNativePtr()))
            {
                bool ret = Module1.SetMovieVariable(pMovie, pathstr.GetNativePtr(), val.GetNativeValue(), Movie.SetVarType.SV_Sticky);
                ((IDisposable)pathstr).Dispose();
                return ret;
            }
            if (pathstr != null)
                ((IDisposable)pathstr).Dispose();
            return false;
        }

        public void Invoke(string pathToMethod, List<GFXValue> vals)
        {
            // Same as the three-argument overload with wantReturn false, so no result is
            // requested.
            Invoke(pathToMethod, vals, false);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsAvailable(string pathToVar)
        {
            StringANSI pathstr = new StringANSI(pathToVar);
            bool ret = Module1.IsMovieVariableAvailable(pMovie, pathstr.GetNativePtr());
            if (pathstr != null)
                ((IDisposable)pathstr).Dispose();
            return ret;
        }

        public unsafe void SetExternalInterfaceRetVal(GFXValue val)
        {
            // Passes val's native pointer directly, so val must not have been cleaned up yet.
            Module1.SetMovieExternalInterfaceRetVal(pMovie, val.GetNativeValue());
        }

        public GFXValue CreateObject(string className, List<GFXValue> args)
        {
            return null;
        }

        public GFXValue CreateArray()
        {
            return null;
        }

        public GFXValue CreateString(string str)
        {
            return null;
        }

        public static unsafe GFXInstance GetInstanceFromMovie(Scaleform.GFx.Movie* pmovie)
        {
            // Linear scan that returns the first wrapper whose movie pointer matches, or null when
            // none does. After Cleanup an instance is off the list and can no longer be found.
            foreach (GFXInstance i in s_instances)
            {
                if (i.pMovie == pmovie)
                    return i;
            }
            return null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The Dispose and finalizer paths both run the same Cleanup, and its CanDispose check
            // decides whether anything is freed.
            if (disposing)
            {
                Cleanup();
                System.GC.SuppressFinalize(this);
            }
            else
            {
                Cleanup();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
