/*
 * Static helpers that read null-terminated ANSI or UTF-16 text back into managed strings, and that
 * remember one managed thread ID so callers can check whether they run on that thread.
 * SetMainThreadID has to be called first; until then the stored ID is 0.
 */
namespace ScaleformNet
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    public class Tools
    {
        private static int ThreadID;

        public static unsafe string ConvertFromANSI(sbyte* str)
        {
            return Marshal.PtrToStringAnsi((IntPtr) str);
        }

        public static unsafe string ConvertFromUnicode(sbyte* str)
        {
            // Despite the sbyte* parameter, the memory is read as two-byte characters up to a
            // two-byte zero.
            return Marshal.PtrToStringUni((IntPtr) str);
        }

        public static void SetMainThreadID(int tid)
        {
            ThreadID = tid;
        }

        public static int GetCurrentThread()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool CanDispose()
        {
            int managedThreadId = Thread.CurrentThread.ManagedThreadId;
            // True only on the thread whose ManagedThreadId was last passed to SetMainThreadID.
            return (ThreadID == managedThreadId);
        }
    }
}
