using System;
using System.Collections.Generic;

namespace ScaleformNet
{
    /// <summary>
    /// Entry point of the wrapper: loads movies, sharing one definition per file among the instances
    /// made from it, and owns the FSCommand, ExternalInterface and translation handlers that every
    /// movie uses.
    /// </summary>
    public static class GFXManager
    {
        public delegate void LogEventHandler(string value);

        public static event LogEventHandler LogEvent;

        private static GFXExternalInterfaceEx s_externalInterface;
        private static GFXFSCommandHandlerEx s_fsCommandHandler;
        private static GFXTranslatorEx s_translator;
        private static Dictionary<string, GFXDefinition> s_definitions = new Dictionary<string, GFXDefinition>();

        /// <summary>
        /// The thread given here is the only one allowed to free movies and values (Tools.CanDispose).
        /// The renderer draws nothing, so the device is not used.
        /// </summary>
        public static unsafe void Initialize(void* device, int managedThreadId)
        {
            Tools.SetMainThreadID(managedThreadId);
            if (s_translator != null)
                return;
            s_externalInterface = new GFXExternalInterfaceEx();
            s_fsCommandHandler = new GFXFSCommandHandlerEx();
            s_translator = new GFXTranslatorEx();
            Module1.SetLoaderHandlers(s_fsCommandHandler.GetNativeFSCommandHandler(), s_externalInterface.GetNativeExternalInterface(), s_translator.GetNativeTranslator());
        }

        public static GFXAnimation LoadAnimation(string fileName)
        {
            GFXDefinition def = LoadDefinition(fileName);
            return def != null ? new GFXAnimation(def) : null;
        }

        public static GFXInstance LoadInstance(string fileName)
        {
            GFXDefinition def = LoadDefinition(fileName);
            return def != null ? new GFXInstance(def) : null;
        }

        public static GFXInterface LoadInterface(string fileName)
        {
            GFXDefinition def = LoadDefinition(fileName);
            return def != null ? new GFXInterface(def) : null;
        }

        public static GFXExternalInterface GetExternalInterface()
        {
            return s_externalInterface;
        }

        public static GFXFSCommandHandler GetFSCommandHandler()
        {
            return s_fsCommandHandler;
        }

        public static GFXTranslator GetTranslator()
        {
            return s_translator;
        }

        // Nothing is drawn, so no device resource has to be dropped or rebuilt.
        public static void DeviceLost(object sender, EventArgs e)
        {
        }

        public static unsafe void DeviceReset(void* device, EventArgs e)
        {
        }

        public static void DeviceResetting(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A file already loaded gives its live definition back; a missing or unreadable file is
        /// logged and gives null.
        /// </summary>
        private static unsafe GFXDefinition LoadDefinition(string fileName)
        {
            GFXDefinition def;
            if (s_definitions.TryGetValue(fileName, out def) && def.pMovieDef != null)
                return def;
            StringANSI name = new StringANSI(fileName);
            Scaleform.GFx.MovieDef* movieDef = Module1.CreateMovieDef(name.GetNativePtr());
            ((IDisposable)name).Dispose();
            if (movieDef == null)
            {
                LogEventHandler log = LogEvent;
                if (log != null)
                    log("Cannot load movie " + fileName);
                return null;
            }
            def = new GFXDefinition(movieDef, fileName);
            s_definitions[fileName] = def;
            return def;
        }
    }
}
