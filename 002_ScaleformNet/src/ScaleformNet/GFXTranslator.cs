/*
 * Wraps a pointer to a native Scaleform translator and, in its virtual callback, prints the key of
 * each translation request to the console. Subclasses can override NativeCallback. Disposal goes
 * through Dispose(bool): the finalizer passes false, and Dispose() passes true and then suppresses
 * finalization.
 */
using System;
using System.Runtime.InteropServices;


namespace ScaleformNet
{
    public class GFXTranslator : IDisposable
    {
        public unsafe Scaleform.GFx.Translator * GetNativeTranslator ()
        {
            return (Scaleform.GFx.Translator *) m_nativeTranslator;
        }

        public unsafe delegate void TranslatorDelegate (Scaleform.GFx.Translator.TranslateInfo* pInfo);

        unsafe protected CustomTranslator* m_nativeTranslator;
        protected TranslatorDelegate m_delegate;

        unsafe protected virtual void NativeCallback(Scaleform.GFx.Translator.TranslateInfo* pInfo)
        {
            if (pInfo != null)
            {
                // Reads the first pointer-sized field of TranslateInfo as a pointer to a
                // null-terminated UTF-16 key and copies it into a managed string.
                string strKey = new string(*(char**)pInfo);

                Console.WriteLine("TranslatorKey = " + strKey);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        ~GFXTranslator()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
