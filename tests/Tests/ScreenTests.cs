/*
 * Runs the game through GameHarness on test levels to check what surrounds play. Covered are the
 * score screen movie and its commands, the save written at a level end and read on the next start,
 * the backup save fallback, the WinForms launcher, the debug console, a video level and FMOD
 * audio. Private fields of game classes are reached by reflection with the Any flags. Slots 1 to 3
 * are wiped before and after each test and the launcher's chosen slot is reset. GameHarness.Start
 * without a level therefore reads only what a test wrote with WriteSlot or left from an earlier
 * game in the same test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DrateLin.Engine;
using DrateLin.Engine.Debug;
using Fmod.net;
using ScaleformNet;
using ToMapEditor.Tools;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// Score screen, saves, launcher, debug console, video levels and audio, through the running game
    /// (levels 41: an end trigger to 42 and a sound emitter; 42; 40: world 5's home; 74: a video).
    /// </summary>
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// Static and instance, public and non-public: one set of flags serves every reflected
        /// member here, including the launcher's static m_slot.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public ScreenTests()
        {
            GameHarness.UseTestContent();
            // Dispose runs first as well, so slot folders left by an earlier run or test are gone
            // before this one starts.
            Dispose();
        }

        /// <summary>Slots back to nothing: the game writes a default config where one is missing.</summary>
        public void Dispose()
        {
            // m_slot is static, so the target is null; 0 puts the chosen slot back to none.
            typeof(DrateLin.Forms.Launcher).GetField("m_slot", Any).SetValue(null, 0);
            for (int slot = 1; slot < 4; slot++)
            {
                // An empty name gives the slot's folder itself.
                if (Directory.Exists(SlotFile(slot, "")))
                    Directory.Delete(SlotFile(slot, ""), true);
            }
        }

        private static string SlotFile(int slot, string name)
        {
            return PathManager.GetContentPath("Config\\slot" + slot + "\\" + name);
        }

        private static void WriteSlot(int slot, int startLevel, int volume, Hashtable save)
        {
            // The config holds only the start level and the volume; everything else keeps its
            // defaults.
            XmlSerializable.SaveToFile(new DrateLin.GameConfig { StartLevel = startLevel, Volume = volume }, SlotFile(slot, "Config.xml"));
            // This is the same BinaryFormatter Hashtable the game writes at a level end, so the
            // game reads it as its own save.
            using (FileStream fs = File.Create(SlotFile(slot, "saveFile.dat")))
                new BinaryFormatter().Serialize(fs, save);
        }

        private static Hashtable Save(params object[] keyValues)
        {
            Hashtable table = new Hashtable();
            // Arguments go in key, value pairs. An odd count throws at the missing value, a
            // repeated key throws in Hashtable.Add, and no arguments give an empty save.
            for (int i = 0; i < keyValues.Length; i += 2)
                table.Add(keyValues[i], keyValues[i + 1]);
            return table;
        }

        private static bool WalkToTheEnd(DrateLin.Game game)
        {
            GameHarness.Press(game, Keys.Right);
            // 200 frames to reach the end trigger; the result is returned so that the caller
            // asserts it.
            bool reached = GameHarness.RunUntil(game, () => game.GameState == GameState.SCORE_LEVEL, 200);
            GameHarness.Release(game, Keys.Right);
            return reached;
        }

        private static GFXInterface ScoreMovie(DrateLin.Game game)
        {
            return (GFXInterface)typeof(DrateLin.Engine.UI.ScoreUi).GetField("m_scoreInterface", Any).GetValue(game.UiManager.m_scoreUI);
        }

        /// <summary>The movie's fscommand, as its buttons run it.</summary>
        private static void Command(DrateLin.Game game, string command)
        {
            ScoreMovie(game).Invoke("fscommand", new List<GFXValue> { new GFXValue(command), new GFXValue("") });
        }

        /// <summary>Each character typed in the game window: a key down for a frame, then up for one.</summary>
        private static void Type(DrateLin.Game game, string text)
        {
            foreach (char c in text)
            {
                // Only lowercase letters, digits, space, '~' and newline map to keys: '2' gives D0
                // + 2 = D2 and 'l' gives A + 11 = L. Any other character gives a value that is no
                // letter key.
                Keys key = c == ' ' ? Keys.Space : c == '~' ? Keys.OemTilde : c == '\n' ? Keys.Enter
                    : char.IsDigit(c) ? Keys.D0 + (c - '0') : Keys.A + (c - 'a');
                GameHarness.Hold(game, key, 1);
                game.RunOneFrame();
            }
        }

        private class Echoes : IDebugEchoListner
        {
            public List<string> Lines = new List<string>();

            public void Echo(DebugCommandMessage messageType, string text)
            {
                // Each line is the message type and the text joined by a space, which is how the
                // console tests match it, for example "Error Unknown command: foo".
                Lines.Add(messageType + " " + text);
            }
        }

        private static DebugCommandUI OpenConsole(DrateLin.Game game, Echoes echoes)
        {
            // The render manager's private console only gets the listener registered; opening it
            // is left to a typed '~'.
            DebugCommandUI console = (DebugCommandUI)typeof(RenderManager).GetField("m_debugCommandUI", Any).GetValue(game.RenderManager);
            console.RegisterEchoListner(echoes);
            return console;
        }

        private static Event FmodEvent(DrateLin.Game game, string groupField, string group, string name)
        {
            // Goes from an AudioEngine group field to a subgroup and then to its event, all by
            // name, so a test can compare it with the event the engine is playing.
            EventGroup parent = (EventGroup)typeof(DrateLin.Engine.Sound.AudioEngine).GetField(groupField, Any).GetValue(game.AudioEngine);
            EventGroup sub = null;
            Event evt = null;
            parent.getGroup(group, false, ref sub);
            sub.getEvent(name, EVENT_MODE.DEFAULT, ref evt);
            return evt;
        }

        private static EventCategory Category(DrateLin.Game game, string field)
        {
            return (EventCategory)typeof(DrateLin.Engine.Sound.AudioEngine).GetField(field, Any).GetValue(game.AudioEngine);
        }

        [Fact]
        public void ScoreScreenShowsTheLevelsValuesAndValidateLeadsToTheNextLevel()
        {
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                Assert.True(WalkToTheEnd(game));
                GameHarness.Hold(game, Keys.Enter, 2);
                GameHarness.Frames(game, 30);

                GFXInterface movie = ScoreMovie(game);
                int saved = game.GameSaveData.getLevelSaveData(41, true).m_bestScore;
                // The best score stored for level 41 is 21000, and the movie's total shows the
                // same number.
                Assert.Equal(21000, saved);
                Assert.Equal(saved, movie.GetVariable("_level0.GlobalScore.TextCartouche.totalNb.text").GetInt());
                Assert.True(movie.GetVariable("_level0.CartTime.TimeText.timeNb.text").IsString());
                Assert.True(movie.GetVariable("_level0.CartPolen.polenText.scoreNb.text").IsString());
                // With no pollen in the level, all of it counts as collected, which earns one
                // wing: the first wing icon shows and the second does not.
                Assert.True(movie.GetVariable("_level0.CartHelys.helys0.visible").GetBool());
                Assert.False(movie.GetVariable("_level0.CartHelys.helys1.visible").GetBool());

                // ScoreValidate loads the end trigger's next level, 42, within 300 frames.
                Command(game, "ScoreValidate");
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 300));
                Assert.Equal(42, game.LevelContainer.m_levelId);
            }
        }

        [Fact]
        public void ScoreCommandsLeadWhereTheirCodeSaysAndTheLeaderboardIsUnavailable()
        {
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                Assert.True(WalkToTheEnd(game));
                Command(game, "requestLeaderboard");
                // The command sets requestingLeaderboard, and the next frame clears it once the
                // rows are filled. With no leaderboard service, the fourth row's second value is
                // the unavailable text.
                Assert.True(game.UiManager.m_scoreUI.requestingLeaderboard);
                Assert.Equal("Steam unavailable", game.getLeaderboardDatas(41)[3][1]);
                game.RunOneFrame();
                Assert.False(game.UiManager.m_scoreUI.requestingLeaderboard);
                Assert.True(ScoreMovie(game).GetVariable("_level0.Line4_player.text").IsString());

                // Restart reloads 41, Home loads world 5's home 40, and Quit loads 70. Each
                // command goes through the score movie even after the previous level has loaded,
                // and each load gets 300 frames.
                Command(game, "ScoreRestart");
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 300));
                Assert.Equal(41, game.LevelContainer.m_levelId);

                Command(game, "ScoreHome");
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 300));
                Assert.Equal(40, game.LevelContainer.m_levelId);

                Command(game, "ScoreQuit");
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 300));
                Assert.Equal(70, game.LevelContainer.m_levelId);
            }
        }

        [Fact]
        public void LevelEndSaveIsReadOnTheNextStart()
        {
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                // As if two wings were collected, a pet freed and a PNJ saved in the level.
                game.GameContext.CurrentLevelContext.m_currentLevelWings = 2;
                game.GameContext.CurrentLevelContext.m_nbPetUnlocked = 1;
                game.GameSaveData.savePNJ("Bouc");
                Assert.True(WalkToTheEnd(game));
            }
            // The first game is disposed before the save is checked; only then does the next game
            // start, with no level, from slot 1.
            Assert.True(File.Exists(SlotFile(1, "saveFile.dat")));

            using (DrateLin.Game game = GameHarness.Start())
            {
                GameSaveData save = game.GameSaveData;
                Assert.Contains(42, save.m_unlockedLevel);
                Assert.Equal(new[] { "Bouc" }, save.savedPnj);
                // All the level's pollen (none) earns one more wing.
                Assert.Equal(new[] { 0, 0, 0, 0, 3 }, save.collectedWings);
                // With the two wings set before, the fifth entry (world 5) is 2 + 1 = 3. The freed
                // pet is kept as the level's m_maxPetSaved, and 40, world 5's first level, became
                // the start level.
                Assert.Equal(1, save.getLevelSaveData(41, true).m_maxPetSaved);
                Assert.Equal(40, game.getConfig().StartLevel);
            }
        }

        [Fact]
        public void SaveHashtableIsReadAndADamagedSaveFallsBackToTheBackup()
        {
            // levelData values are split on ';' with the best time second, so level 3 reads 61000.
            // Level 4's first field "x" is no number, and that level reads back with id 0.
            Hashtable backup = Save("level", new List<int> { 3, 80 }, "illu", new List<string> { "v1" }, "pnj", new List<string> { "graby" },
                "helys", new List<int> { 1, 2, 0, 0, 0 }, "levelData3", "900;61000;2;150;1;0", "levelData4", "x;1;1;1;1;1");
            WriteSlot(1, 1, 10, backup);
            // After the move, the good table exists only as the backup, and the main file is four
            // bytes of noise.
            File.Move(SlotFile(1, "saveFile.dat"), SlotFile(1, "saveBackupFile.dat"));
            File.WriteAllBytes(SlotFile(1, "saveFile.dat"), new byte[] { 1, 2, 3, 4 });
            using (DrateLin.Game game = GameHarness.Start())
            {
                GameSaveData save = game.GameSaveData;
                Assert.Equal(3, save.getMaxLevelId());
                Assert.True(save.isBonusUnlock("v1") && save.isPNJSaved(1));
                Assert.Equal(new[] { 1, 2, 0, 0, 0 }, save.collectedWings);
                Assert.Equal(61000, save.getLevelSaveData(3, true).m_bestTime);
                Assert.Equal(0, save.getLevelSaveData(4, true).m_levelID);
            }
            // Once the backup was read, the main save was rewritten with the same bytes.
            Assert.Equal(File.ReadAllBytes(SlotFile(1, "saveBackupFile.dat")), File.ReadAllBytes(SlotFile(1, "saveFile.dat")));

            // Both damaged: a new save.
            File.WriteAllBytes(SlotFile(1, "saveFile.dat"), new byte[] { 1, 2, 3, 4 });
            File.WriteAllBytes(SlotFile(1, "saveBackupFile.dat"), new byte[] { 5 });
            using (DrateLin.Game game = GameHarness.Start())
            {
                // With both files unreadable, the game starts a new save with no PNJ and five
                // empty wing counts.
                Assert.Empty(game.GameSaveData.savedPnj);
                Assert.Equal(new[] { 0, 0, 0, 0, 0 }, game.GameSaveData.collectedWings);
            }
        }

        /// <summary>
        /// Runs Program.useLauncher (what Main calls after the store check) while a timer acts on the
        /// dialogs as a user would; returns whether the game is to start.
        /// </summary>
        private static bool RunLauncher(Action<Form> onLauncher)
        {
            // useLauncher is found by name on the game assembly's Program type and invoked as a
            // static method with no arguments; it returns a bool.
            MethodInfo useLauncher = typeof(DrateLin.Game).Assembly.GetType("DrateLin.Program").GetMethod("useLauncher", Any);
            int ticks = 0;
            // A WinForms timer ticks through the message loop of the thread that made it, and the
            // launcher's modal dialogs run that loop, so the ticks happen while useLauncher
            // blocks.
            using (Timer user = new Timer { Interval = 200 })
            {
                user.Tick += (s, e) =>
                {
                    // The latest dialog opened is the one the user faces; after 4 s the user gives up.
                    Form form = Application.OpenForms[Application.OpenForms.Count - 1];
                    if (form.Text == "WARNING")
                        form.DialogResult = DialogResult.OK;
                    else if (form is DrateLin.Forms.Launcher)
                        (++ticks < 20 ? onLauncher : f => f.Close())(form);
                };
                user.Start();
                return (bool)useLauncher.Invoke(null, null);
            }
        }

        /// <summary>Posted, so that a dialog the click opens does not hold the timer's tick.</summary>
        private static void Click(Form form, string button)
        {
            // Controls.Find searches child controls too, and the first match is clicked.
            form.BeginInvoke((Action)(() => ((Button)form.Controls.Find(button, true)[0]).PerformClick()));
        }

        [Fact]
        public void LauncherShowsTheSlotsRemovesOneAndPlaysTheChosenSlot()
        {
            // Slot 2 starts at level 20 with level 21 unlocked. Slot 3 starts at 30 with an empty
            // save and an extra MappingConfig.xml. Slot 1 stays empty.
            WriteSlot(2, 20, 10, Save("level", new List<int> { 21 }));
            WriteSlot(3, 30, 10, Save());
            XmlSerializable.SaveToFile(new DrateLin.GameConfig(), SlotFile(3, "MappingConfig.xml"));
            List<string> shown = new List<string>();
            bool play = RunLauncher(launcher =>
            {
                foreach (string label in new[] { "save1Lvl", "save2Lvl", "save3Lvl" })
                    shown.Add(launcher.Controls.Find(label, true)[0].Text);
                // The first tick reads "-", "20", "30" and removes slot 3. The next tick reads
                // "-", "20", "-" and plays slot 2, which ends the launcher with true.
                Click(launcher, shown.Count == 3 ? "save3Remove" : "save2Play");
            });
            Assert.True(play);
            Assert.Equal(new[] { "-", "20", "30", "-", "20", "-" }, shown);
            // Removing a slot deletes all its files, the mapping config included, but keeps the
            // folder.
            Assert.Empty(Directory.GetFiles(SlotFile(3, "")));

            // Then the game starts as Program.startGame does: on the chosen slot.
            using (DrateLin.Game game = GameHarness.Start())
            {
                // The launcher keeps the chosen slot in its static m_slot, which is why Dispose
                // sets it back to 0.
                Assert.Equal(2, game.GameContext.slotSave);
                Assert.Equal(21, game.GameSaveData.getMaxLevelId());
                Assert.Equal(20, game.getConfig().StartLevel);
            }
        }

        [Fact]
        public void ClosingTheLauncherStartsNothing()
        {
            // A closed launcher returns false, so no game is to start.
            Assert.False(RunLauncher(launcher => launcher.Close()));
        }

        [Fact]
        public void DebugConsoleRunsCommandsTypedInTheGameWindow()
        {
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                Echoes echoes = new Echoes();
                OpenConsole(game, echoes);
                // '~' opens the console and pauses the game.
                Type(game, "~");
                Assert.True(game.GameContext.forcePause);

                Type(game, "helys\nplayer 2\nfoo\n");
                // "helys" sets the level's wings to 100, "player 2" swaps in a Lyft, and an
                // unknown command echoes an error as the last line.
                Assert.Equal(100, game.GameContext.CurrentLevelContext.m_currentLevelWings);
                Assert.IsType<DrateLin.Actor.Players.Lyft>(game.LevelContainer.m_Player);
                Assert.Equal("Error Unknown command: foo", echoes.Lines[echoes.Lines.Count - 1]);

                // info: one more bar per stats task (and one for the frame rate) on each frame.
                int without = game.RenderManager.drawCount;
                Type(game, "info\n");
                Assert.True(game.RenderManager.infoEnable);
                // With N stats tasks, each frame draws N + 1 more bars: drawCount is the count
                // read before the command plus N + 1.
                Assert.Equal(without + StatsRecorder.Instance.Tasks.Count + 1, game.RenderManager.drawCount);

                // "level 42" starts a load; the '~' after it closes the console, and the pause is
                // lifted once 42 plays.
                Type(game, "level 42\n~");
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME && game.LevelContainer.m_levelId == 42, 300));
                Assert.False(game.GameContext.forcePause);
            }
        }

        [Fact]
        public void DebugCommandLinesAreParsedIntoCommandsAndArguments()
        {
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                Echoes echoes = new Echoes();
                DebugCommandUI console = OpenConsole(game, echoes);
                // These lines are run directly, without typing. Each is echoed after "> " exactly
                // as given, blanks included, and a blank line does nothing more.
                console.ExecuteCommand("   ");
                console.ExecuteCommand("LEVEL");
                console.ExecuteCommand("level  abc");
                console.ExecuteCommand("player");
                console.ExecuteCommand("slot Wall 2");
                console.ExecuteCommand("slot Wall");
                Assert.Equal(GameState.GAME, game.GameState);
                // Command names ignore case, and "level" alone reports the current level. "level
                // abc" does nothing past its echo, as the game stays in GAME. "player" alone and
                // "slot Wall" print their usage, while "slot Wall 2" finds no slot. Only the first
                // ten lines are compared.
                Assert.Equal(new[] { "Standard >    ", "Standard > LEVEL", "Standard current Level= 41", "Standard > level  abc",
                    "Standard > player", "Standard player [playerId]", "Standard > slot Wall 2", "Standard Slot Not Found", "Standard > slot Wall", "Standard name Value" },
                    echoes.Lines.GetRange(0, 10));
            }
        }

        [Fact]
        public void VideoLevelPlaysAndMovesOnToTheNextLevelWhenItEnds()
        {
            using (DrateLin.Game game = GameHarness.Start())
            {
                // NextLevel with 74 enters VIDEO. When the video ends the game goes on to 40,
                // unlocks it and makes it the start level.
                game.NextLevel(74);
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.VIDEO, 300));
                Assert.Equal(74, game.LevelContainer.m_levelId);
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 300));
                Assert.Equal(40, game.LevelContainer.m_levelId);
                Assert.Contains(40, game.GameSaveData.m_unlockedLevel);
                Assert.Equal(40, game.getConfig().StartLevel);
            }
        }

        [Fact]
        public void AudioPlaysOnLevelEventsPausesAndFollowsTheConfigVolume()
        {
            // Slot 1's config has volume 4, so both the effects and the music categories come out
            // at 0.4, a tenth of it.
            WriteSlot(1, 1, 4, Save());
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                Event music = FmodEvent(game, "m_musicGroup", "Monde_05", "Level");
                Assert.Same(music, game.AudioEngine.m_eventMusic);
                Assert.True(music.Playing);
                // The Waterfall object's first sound is already playing once the level runs.
                Assert.True(game.LevelContainer.getObjectByName("Waterfall").m_Sound[0].evt.Playing);
                Assert.Equal(0.4f, Category(game, "m_fxCategory").Volume, 3);
                Assert.Equal(0.4f, Category(game, "m_musicCategory").Volume, 3);

                // Space held for 3 frames makes the player jump and plays the jump event.
                GameHarness.Hold(game, Keys.Space, 3);
                Event jump = FmodEvent(game, "m_fxGroup", "Flyn_normal", "Flyn_saute");
                Assert.True(jump.Playing);

                // Escape followed by 70 frames reaches the pause menu. Effects such as the jump
                // are paused. Music goes on, but its category is silenced, and the menu category
                // keeps the config's 0.4.
                GameHarness.Hold(game, Keys.Escape, 2);
                GameHarness.Frames(game, 70);
                Assert.True(game.GameContext.Pause);
                Assert.True(jump.Paused);
                Assert.False(music.Paused);
                Assert.Equal(0f, Category(game, "m_musicCategory").Volume);
                Assert.Equal(0.4f, Category(game, "m_MenuCategory").Volume, 3);
            }
        }
    }
}
