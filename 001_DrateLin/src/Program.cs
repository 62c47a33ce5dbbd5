using System;
using System.Windows.Forms;
using DrateLin.Engine;
using ToMapEditor.Tools;

namespace DrateLin
{
#if WINDOWS || LINUX
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        static Game game;
        static DrateLin.Forms.Launcher launcher;
        static SteamNet.SteamWrapper steamWrapper;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            if (!SteamNet.SteamWrapper.CanStart())
            {
                MessageBox.Show("Steam must be started to play this game", "Error");
                return;
            }

            using (steamWrapper = new SteamNet.SteamWrapper())
            {
                
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                
                
                ScreenSaver.disableScreenSaver();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                if (useLauncher())
                    startGame();
            }
        }

        //Show the launcher, return whether the game should start
        static bool useLauncher()
        {
            using (launcher = new DrateLin.Forms.Launcher())
            {
                launcher.ShowDialog();
                return launcher.m_startGame;
            }
        }

        static void startGame()
        {
            using (game = new Game())
            {
                steamWrapper.RequestStats();
                game.m_SteamWrapper = steamWrapper;
                game.Run();

                if (!String.IsNullOrEmpty(game.ErrorString))
                    MessageBox.Show(null, game.ErrorString, "Error !");
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (game != null)
            {
                Exception ex = e.ExceptionObject as Exception;
                if (ex != null)
                {
                    if (MessageBox.Show("We're sorry, an unexpected error happened.\nPlease restart the game.",
                        "Error", MessageBoxButtons.OK) == DialogResult.OK)
                    {
                        string error = ex.ToString();
                        System.IO.StreamWriter file = System.IO.File.CreateText(PathManager.GetAppPath("Content/Config/slot1/logError.txt"));
                        file.Write(error);
                        file.Close();

                        Environment.Exit(1);
                    }
                    
                }
            }
        }
    }
#endif
}
