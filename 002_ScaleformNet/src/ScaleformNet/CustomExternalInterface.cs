using System;
using System.Runtime.InteropServices;

namespace ScaleformNet
{
    /// <summary>
    /// Native ExternalInterface handler the wrapper installs on the loader. It keeps the wrapper's
    /// callback; the renderer calls Callback when a movie's script calls ExternalInterface.call.
    /// </summary>
    public unsafe struct CustomExternalInterface
    {
        private IntPtr m_callback;

        internal static CustomExternalInterface* Create(GFXExternalInterface.ExternalInterfaceDelegate callback)
        {
            CustomExternalInterface* handler = (CustomExternalInterface*)Module1.@new((uint)sizeof(CustomExternalInterface));
            handler->m_callback = GCHandle.ToIntPtr(GCHandle.Alloc(callback));
            return handler;
        }

        internal static void Callback(CustomExternalInterface* self, Scaleform.GFx.Movie* pmovieView, sbyte* methodName, Scaleform.GFx.Value* args, uint argsCount)
        {
            ((GFXExternalInterface.ExternalInterfaceDelegate)GCHandle.FromIntPtr(self->m_callback).Target)(pmovieView, methodName, args, argsCount);
        }
    }
}
