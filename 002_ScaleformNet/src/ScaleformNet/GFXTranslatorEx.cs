/*
 * Passes each native translation request to OnTranslation with the instance name and key, and
 * hands any non-null answer back to the native side as the translated text.
 */
namespace ScaleformNet
{
    /// <summary>
    /// Translator that asks OnTranslation for the text of a key; a null answer leaves the key shown.
    /// </summary>
    public class GFXTranslatorEx : GFXTranslator
    {
        public delegate string TranslatorDelegateEx(string instanceName, string key);

        public event TranslatorDelegateEx OnTranslation;

        public unsafe GFXTranslatorEx()
        {
            // Held in a field so the delegate lives as long as this object.
            m_delegate = new TranslatorDelegate(NativeCallback);
            m_nativeTranslator = CustomTranslator.Create(m_delegate);
        }

        protected override unsafe void NativeCallback(Scaleform.GFx.Translator.TranslateInfo* pInfo)
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave it
            // null.
            TranslatorDelegateEx handler = OnTranslation;
            if (pInfo == null || handler == null)
                return;
            string text = handler(new string(pInfo->pInstanceName), new string(*(char**)pInfo));
            if (text != null)
            {
                // The string is pinned only for this call.
                fixed (char* ptext = text)
                    Module1.SetTranslateResult(pInfo, ptext);
            }
        }
    }
}
