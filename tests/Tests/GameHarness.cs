using System;
using System.Reflection;
using System.Windows.Forms;
using DrateLin.Engine;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using ToMapEditor.Tools;

namespace Tests
{
    /// <summary>
    /// Starts the game behind the store check, as Program.startGame does, and drives it frame by
    /// frame with keys held in its window.
    /// </summary>
    public static class GameHarness
    {
        public static void UseTestContent()
        {
            // Under dotnet test the executable is the SDK's test host: point the content at the test output.
            typeof(PathManager).GetField("ExePath").SetValue(null, AppDomain.CurrentDomain.BaseDirectory);
        }

        public static DrateLin.Game Start(int levelId = 75)
        {
            UseTestContent();
            DrateLin.Game game = new DrateLin.Game();
            game.m_SteamWrapper = new SteamNet.SteamWrapper();
            game.RunOneFrame();
            if (levelId != 75)
                game.NextLevel(levelId);
            RunUntil(game, () => game.LevelContainer.m_levelId == levelId && game.GameState == GameState.GAME, 300);
            return game;
        }

        /// <summary>Runs frames until the condition holds; false if it never did.</summary>
        public static bool RunUntil(DrateLin.Game game, Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                game.RunOneFrame();
            }
            return condition();
        }

        public static void Frames(DrateLin.Game game, int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }

        public static void Press(DrateLin.Game game, Keys key)
        {
            RaiseKey(game, "OnKeyDown", key);
        }

        public static void Release(DrateLin.Game game, Keys key)
        {
            RaiseKey(game, "OnKeyUp", key);
        }

        /// <summary>Presses a key for some frames, then lets it go.</summary>
        public static void Hold(DrateLin.Game game, Keys key, int frames)
        {
            Press(game, key);
            Frames(game, frames);
            Release(game, key);
        }

        private static void RaiseKey(DrateLin.Game game, string method, Keys key)
        {
            Control window = Control.FromHandle(game.Window.Handle);
            System.Windows.Forms.Keys winKey = (System.Windows.Forms.Keys)(int)key;
            if (key == Keys.LeftShift) winKey = System.Windows.Forms.Keys.ShiftKey;
            if (key == Keys.LeftControl) winKey = System.Windows.Forms.Keys.ControlKey;
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(window, new object[] { new KeyEventArgs(winKey) });
        }
    }
}
