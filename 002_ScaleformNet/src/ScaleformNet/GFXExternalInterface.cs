/*
 * Holds a native CustomExternalInterface pointer and hands it to native code as the library's
 * ExternalInterface type through GetNativeExternalInterface. ExternalInterfaceDelegate describes
 * the managed shape of a call: the movie, the method name as a byte string, an argument pointer
 * and a count.
 */
using System;
using Scaleform.GFx;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ScaleformNet
{
    public class GFXExternalInterface : IDisposable
    {
        public unsafe delegate void ExternalInterfaceDelegate(Scaleform.GFx.Movie* pmovieView, sbyte* methodName, Scaleform.GFx.Value* args, uint argsCount);

        protected unsafe CustomExternalInterface* m_nativeExternalInterface;
        protected ExternalInterfaceDelegate m_delegate;

        public unsafe Scaleform.GFx.ExternalInterface* GetNativeExternalInterface()
        {
            return (Scaleform.GFx.ExternalInterface*)m_nativeExternalInterface;
        }

        private void Destructor()
        {
        }

        private void Cleanup()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
