/*
 * Copies a managed string into an unmanaged, null-terminated UTF-16 buffer, doubling every
 * backslash on the way, and exposes the char pointer alongside the unescaped source string.
 * Dispose frees the buffer with FreeHGlobal, clears the pointer and suppresses finalization; if
 * Dispose is never called, the finalizer frees it instead.
 */
namespace ScaleformNet
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class StringUTF16 : IDisposable
    {
        private unsafe char* NativePtr;
        private string OriginalString = null;

        public unsafe char* GetNativePtr()
        {
            return this.NativePtr;
        }

        public string GetOriginalString()
        {
            return this.OriginalString;
        }

        public unsafe StringUTF16(string @string)
        {
            this.OriginalString = @string;
            // Only the native copy is escaped: for the input a\b, GetOriginalString returns a\b
            // while the buffer holds a\\b. A null input throws here, after OriginalString has
            // already been set.
            @string = @string.Replace(@"\", @"\\");

            // The resulting buffer holds the escaped characters followed by a two-byte zero
            // terminator.
            IntPtr ptr = Marshal.StringToHGlobalUni(@string);
            this.NativePtr = (char*) ptr.ToPointer();
        }

        ~StringUTF16()
        {
            this.Dispose(false);
        }

        private unsafe void FreeOnDispose()
        {
            Marshal.FreeHGlobal((IntPtr) this.NativePtr);
            // Cleared so that a repeated Dispose hands FreeHGlobal a zero pointer, which it
            // ignores.
            this.NativePtr = null;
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
                this.FreeOnDispose();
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
