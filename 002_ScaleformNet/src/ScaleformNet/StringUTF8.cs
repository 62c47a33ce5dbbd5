/*
 * Encodes a managed string as UTF-8 into a null-terminated buffer obtained from Module1.@new,
 * doubling each backslash, and keeps the unescaped source string. The buffer must be released
 * through Module1.delete, which both Dispose and the finalizer call before clearing the pointer.
 * Dispose also suppresses finalization, so the finalizer does not release the buffer a second
 * time.
 */
namespace ScaleformNet
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Text;

    public class StringUTF8 : IDisposable
    {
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

        public unsafe StringUTF8(string @string)
        {
            this.OriginalString = @string;
            // As in StringUTF16, the escaping applies only to the native bytes, never to the
            // stored original.
            @string = @string.Replace(@"\", @"\\");

            byte[] byteArray = Encoding.UTF8.GetBytes(@string);
            // One extra byte is reserved for the terminator: é\ escapes to é\\, which is 2 + 2 = 4
            // bytes and so needs a 5-byte buffer.
            sbyte* pUTFBuffer = (sbyte*) Module1.@new((uint) (byteArray.Length + 1));
            this.NativePtr = pUTFBuffer;
            IntPtr ptr2 = (IntPtr) pUTFBuffer;
            Marshal.Copy(byteArray, 0, ptr2, byteArray.Length);
            // Marshal.Copy adds no terminator, so the final byte is written explicitly; native
            // readers stop at the first zero byte.
            this.NativePtr[byteArray.Length] = 0;
        }

        ~StringUTF8()
        {
            this.Dispose(false);
        }

        private unsafe void FreeOnDispose()
        {
            Module1.delete((void*) this.NativePtr);
            this.NativePtr = null;
        }

        private unsafe void FreeOnFinalize()
        {
            Module1.delete((void*) this.NativePtr);
            this.NativePtr = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Module1.delete((void*) this.NativePtr);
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
