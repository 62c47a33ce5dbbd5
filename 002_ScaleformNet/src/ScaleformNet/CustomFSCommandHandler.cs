using System;
using System.Runtime.InteropServices;

namespace ScaleformNet
{
    /// <summary>
    /// Native FSCommand handler the wrapper installs on the loader. It keeps the wrapper's callback;
    /// the renderer calls Callback when a movie's script runs fscommand.
    /// </summary>
    public unsafe struct CustomFSCommandHandler
    {
        private IntPtr m_callback;

        internal static CustomFSCommandHandler* Create(GFXFSCommandHandler.FSCommandHandlerDelegate callback)
        {
            CustomFSCommandHandler* handler = (CustomFSCommandHandler*)Module1.@new((uint)sizeof(CustomFSCommandHandler));
            handler->m_callback = GCHandle.ToIntPtr(GCHandle.Alloc(callback));
            return handler;
        }

        internal static void Callback(CustomFSCommandHandler* self, Scaleform.GFx.Movie* pmovie, sbyte* pcommand, sbyte* parg)
        {
            ((GFXFSCommandHandler.FSCommandHandlerDelegate)GCHandle.FromIntPtr(self->m_callback).Target)(pmovie, pcommand, parg);
        }
    }
}
