using System;
using System.Runtime.InteropServices;

namespace ScaleformNet
{
    /// <summary>
    /// Native translator the wrapper installs on the loader. It keeps the wrapper's callback; the
    /// renderer calls Translate for each text lookup a movie makes.
    /// </summary>
    public unsafe struct CustomTranslator
    {
        private IntPtr m_callback;

        internal static CustomTranslator* Create(GFXTranslator.TranslatorDelegate callback)
        {
            CustomTranslator* translator = (CustomTranslator*)Module1.@new((uint)sizeof(CustomTranslator));
            translator->m_callback = GCHandle.ToIntPtr(GCHandle.Alloc(callback));
            return translator;
        }

        internal static void Translate(CustomTranslator* self, Scaleform.GFx.Translator.TranslateInfo* pInfo)
        {
            ((GFXTranslator.TranslatorDelegate)GCHandle.FromIntPtr(self->m_callback).Target)(pInfo);
        }
    }
}
