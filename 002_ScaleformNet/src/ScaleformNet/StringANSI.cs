/*
 * Copies a managed string into an unmanaged, null-terminated ANSI buffer on the HGlobal heap and
 * hands out the raw pointer while keeping the source string for reference. The buffer is released
 * either by Dispose, which also clears the pointer and suppresses finalization, or by the
 * finalizer when Dispose was never called.
 */
namespace ScaleformNet
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class StringANSI : IDisposable
    {
        /// <summary>
        /// Owned by this object from construction until it is freed, so callers must not use it
        /// after Dispose.
        /// </summary>
        private unsafe sbyte* NativePtr;
        private string OriginalString = null;

        public unsafe sbyte* GetNativePtr()
        {
            return this.NativePtr;
        }

        public string GetOriginalString()
        {
            return this.OriginalString;
        }

        public unsafe StringANSI(string @string)
        {
            this.OriginalString = @string;

            // StringToHGlobalAnsi allocates the converted length plus one byte for the terminator,
            // and for a null argument it returns a zero pointer.
            IntPtr pNativeAnsi = Marshal.StringToHGlobalAnsi(@string);
            this.NativePtr = (sbyte*) pNativeAnsi.ToPointer();
        }

        ~StringANSI()
        {
            this.Dispose(false);
        }

        private unsafe void FreeOnDispose()
        {
            Marshal.FreeHGlobal((IntPtr) this.NativePtr);
        }

        private unsafe void FreeOnFinalize()
        {
            Marshal.FreeHGlobal((IntPtr) this.NativePtr);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Marshal.FreeHGlobal((IntPtr) this.NativePtr);
                // With the pointer cleared, a second Dispose passes zero to FreeHGlobal, which
                // does nothing.
                this.NativePtr = null;
            }
            else
            {
                this.FreeOnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
