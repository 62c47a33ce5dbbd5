namespace DrateLin.Engine
{
    /// <summary>
    /// Keeps the screen saver away while the game runs.
    /// </summary>
    public static class ScreenSaver
    {
        // Under Mono on Linux there is no system screen saver setting to change, so nothing is done.
        public static void disableScreenSaver()
        {
        }

        // Nothing was changed, so nothing is restored.
        public static void Dispose()
        {
        }
    }
}
