/*
 * Checks start-up three ways: Program.Main invoked by reflection, where the store check fails and
 * no game is made; GameHarness.Start bringing level 75 up with Flyn standing still; and a deleted
 * slot-1 config being written again with its defaults when the game starts.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DrateLin.Engine;
using ToMapEditor.Tools;
using Xunit;

namespace Tests
{
    public class GameStartTests
    {
        [Fact]
        public void StoreCheckRefusesAndNothingStarts()
        {
            GameHarness.UseTestContent();
            Type program = typeof(DrateLin.Game).Assembly.GetType("DrateLin.Program");
            string shown = null;
            // Main blocks while its modal dialog is open; this Timer ticks on the same UI thread,
            // records the first modal form's title and closes it, which lets Main return.
            using (Timer closer = new Timer { Interval = 200 })
            {
                closer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f.Modal)
                        {
                            shown = f.Text;
                            f.Close();
                            return;
                        }
                    }
                };
                closer.Start();
                program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
            }
            Assert.Equal("Error", shown);
            // Program's static field stays null: nothing was started.
            Assert.Null(program.GetField("game", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        }

        [Fact]
        public void StartsBehindTheCheckOnLevel75WithFlynStanding()
        {
            using (DrateLin.Game game = GameHarness.Start())
            {
                Assert.Equal(GameState.GAME, game.GameState);
                var flyn = game.LevelContainer.m_Player;
                Assert.IsType<DrateLin.Actor.Players.Flyn>(flyn);
                // Flyn gets 60 frames to settle; 60 more leaving y unchanged, to one decimal, and
                // on ground means standing.
                GameHarness.Frames(game, 60);
                float y = flyn.gameposition.Y;
                GameHarness.Frames(game, 60);
                Assert.True(flyn.isOnGround());
                Assert.Equal(y, flyn.gameposition.Y, 1);
            }
        }

        [Fact]
        public void MissingConfigIsWrittenWithDefaults()
        {
            GameHarness.UseTestContent();
            string config = PathManager.GetContentPath("Config\\slot1\\Config.xml");
            // File.Delete does not throw when the file is absent, so the test runs the same on a
            // clean folder.
            File.Delete(config);
            using (DrateLin.Game game = GameHarness.Start())
            {
                Assert.True(File.Exists(config));
                DrateLin.GameConfig written = XmlSerializable.LoadFromFile<DrateLin.GameConfig>(config);
                Assert.Equal(1, written.StartLevel);
                Assert.Equal(10, written.Volume);
            }
        }
    }
}
