/*
 * Drives the running game through the test harness to check the hub level's buttons, the main and
 * pause menus, the options, the key and pad mapping, the translator and the gallery. Each test
 * starts a game, moves time on with frames, key holds and taps, and raises the pause movie's
 * fscommand calls by reading its private Scaleform interface through reflection. It then asserts
 * on level ids, game state, player states, positions within 2 px, or the slot's saved config. The
 * slot's four files are deleted before and after each test, so a later start reads only what that
 * test wrote. Tests with two or three games in a row rely on this: one game writes the slot, and
 * the next game reads it when it starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DrateLin.Controller;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScaleformNet;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Tools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The hub's buttons (level 75), the pause and main menu, the options and the key mapping, run
    /// through the game: keys in the window, the pause movie's FSCommands raised as the movie would.
    /// </summary>
    public class MenuTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins on a cleared slot.
        /// </summary>
        public MenuTests()
        {
            GameHarness.UseTestContent();
            ClearSlot();
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so files written by a test's last game never reach
        /// the next test.
        /// </summary>
        public void Dispose()
        {
            ClearSlot();
        }

        /// <summary>
        /// ClearSlot and the file assertions both build their paths here, so they look at the same
        /// slot 1 folder under the content path.
        /// </summary>
        private static string SlotFile(string name)
        {
            return PathManager.GetContentPath("Config\\slot1\\" + name);
        }

        // A fresh slot: no save, options or mapping left by another test.
        private static void ClearSlot()
        {
            // File.Delete does not throw when the file is missing, so clearing a slot that is
            // already fresh is harmless.
            foreach (string name in new[] { "Config.xml", "MappingConfig.xml", "saveFile.dat", "saveBackupFile.dat" })
                File.Delete(SlotFile(name));
        }

        /// <summary>
        /// Returns false on timeout instead of asserting, so callers wrap it in Assert.True; the
        /// wait ends only when the level id matches and play has begun.
        /// </summary>
        private static bool GoTo(DrateLin.Game game, int id)
        {
            game.NextLevel(id);
            return GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == id && game.GameState == GameState.GAME, 300);
        }

        private static GFXInterface PauseMovie(DrateLin.Game game)
        {
            // Reads PauseUI's non-public instance field by reflection; with these binding flags a
            // renamed or public field is not found, and the following call then fails with a null
            // reference.
            return (GFXInterface)typeof(DrateLin.Engine.UI.PauseUI).GetField("m_pauseInterface", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game.UiManager.m_pauseUI);
        }

        /// <summary>The pause movie's button runs fscommand(command, arg), then a frame passes.</summary>
        private static void Command(DrateLin.Game game, string command, string arg = "")
        {
            // Raises the same fscommand path the movie's buttons raise; the frame run after it
            // means the checks right after a command see the game one frame on.
            PauseMovie(game).Invoke("fscommand", new List<GFXValue> { new GFXValue(command), new GFXValue(arg) });
            game.RunOneFrame();
        }

        private static Vector2 CenterOf(DrateLin.Game game, string name)
        {
            // First throws if no object in the level carries that name, so a renamed button fails
            // the test here rather than at a later comparison.
            return game.LevelContainer.m_allObj.First(o => o.po.name == name).GetCenterPosition();
        }

        private static Vector2 Flyn(DrateLin.Game game)
        {
            // The player's centre is compared with a button's centre to tell which button, if any,
            // holds him.
            return game.LevelContainer.m_Player.GetCenterPosition();
        }

        private static void Tap(DrateLin.Game game, Keys key)
        {
            // A 2-frame hold followed by 5 frames with no key down, so two Taps in a row count as
            // two separate presses.
            GameHarness.Hold(game, key, 2);
            GameHarness.Frames(game, 5);
        }

        [Fact]
        public void HubTreeTakesFlynToAnUnlockedLevelAndLockedOnesStayShut()
        {
            // The hub level 75 is entered from 80, the level a new game plays first.
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                Assert.True(GoTo(game, 75));
                GameHarness.Frames(game, 30);
                // Fifty frames of Right walk Flyn into b0, which takes him: he sits on its centre
                // and is hidden.
                GameHarness.Hold(game, Keys.Right, 50);
                Assert.Equal(CenterOf(game, "b0"), Flyn(game), new Vector2Comparer());
                Assert.False(game.LevelContainer.m_Player.m_visible);

                // b1 holds level 31, locked in a new game: Flyn stays on the tree's base.
                Tap(game, Keys.Up);
                Assert.Equal(CenterOf(game, "b0"), Flyn(game), new Vector2Comparer());

                // The unlock is made in the save data while level 75 runs, and the next Up is
                // accepted, so the lock is checked at each move and not only when the level loads.
                game.GameSaveData.UnlockLevel(31);
                Tap(game, Keys.Up);
                Assert.Equal(CenterOf(game, "b1"), Flyn(game), new Vector2Comparer());
                // b2's level 33 is still locked.
                Tap(game, Keys.Right);
                Assert.Equal(CenterOf(game, "b1"), Flyn(game), new Vector2Comparer());

                GameHarness.Hold(game, Keys.Space, 2);
                // Jump on b1 loads the level that b1 holds, 31.
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 31 && game.GameState == GameState.GAME, 300));
            }
        }

        [Fact]
        public void WorldSelectorWaitsForItsLevelAndTheMapButtonGoesToItsOwn()
        {
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                Assert.True(GoTo(game, 75));
                GameHarness.Frames(game, 30);
                // Fifty frames of Left bring Flyn onto the world selector "ws".
                GameHarness.Hold(game, Keys.Left, 50);
                Assert.Equal(CenterOf(game, "ws"), Flyn(game), new Vector2Comparer());
                // Up goes down here and stays down through both jumps, until it is released after
                // the second one.
                GameHarness.Press(game, Keys.Up);
                Tap(game, Keys.Space);
                // With 31 still locked, the jump leaves Flyn on the hub.
                Assert.Equal(75, game.LevelContainer.m_levelId);

                game.GameSaveData.UnlockLevel(31);
                // The same jump, once 31 is unlocked, loads level 31.
                Tap(game, Keys.Space);
                GameHarness.Release(game, Keys.Up);
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 31 && game.GameState == GameState.GAME, 300));

                // The plain map button checks no lock: in it, jump goes to its tag's level.
                Assert.True(GoTo(game, 75));
                // Placing Flyn at x -900 puts him near the map button, which forty frames of Left
                // then reach, leaving him in the MENU state.
                game.LevelContainer.m_Player.setCenterPosition(new Vector2(-900, 80));
                GameHarness.Frames(game, 30);
                GameHarness.Hold(game, Keys.Left, 40);
                Assert.Equal(PlayerStates.MENU, game.LevelContainer.m_Player.po.m_State);
                // Special jump lets Flyn off it, free to walk away; 3 s later it takes him again.
                GameHarness.Frames(game, 15);
                GameHarness.Hold(game, Keys.X, 2);
                // While the special jump has freed him, his state is WORLD_MAP.
                Assert.Equal(PlayerStates.WORLD_MAP, game.LevelContainer.m_Player.po.m_State);
                GameHarness.Hold(game, Keys.Right, 40);
                // He walks more than 100 px right of the map button's centre, which shows he is
                // free of it.
                Assert.True(Flyn(game).X > CenterOf(game, "map").X + 100);
                // 180 frames are the 3 s, at 60 frames a second.
                GameHarness.Frames(game, 180);
                GameHarness.Hold(game, Keys.Left, 60);
                Assert.Equal(PlayerStates.MENU, game.LevelContainer.m_Player.po.m_State);
                // Jump from the map button loads 31, the level of its tag.
                GameHarness.Hold(game, Keys.Space, 2);
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 31 && game.GameState == GameState.GAME, 300));
            }
        }

        [Fact]
        public void MainMenuStartsTheGameAndThePauseKeyStopsIt()
        {
            // Start with no level id opens the slot's start level under the main menu.
            using (DrateLin.Game game = GameHarness.Start())
            {
                // The game opens on the start level under the main menu, Flyn hidden.
                Assert.True(game.UiManager.onMain);
                Assert.False(game.LevelContainer.m_Player.m_visible);
                // Play from the main menu on a fresh slot loads level 80.
                Command(game, "PausePlay");
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 80 && game.GameState == GameState.GAME, 300));
                Assert.False(game.UiManager.onMain);
                GameHarness.Frames(game, 30);

                // A sound effect is playing when the pause begins, to check that the pause also
                // suspends audio.
                Fmod.net.Event fx = game.AudioEngine.PlayFx("Flyn_normal", "Flyn_courant_out");
                Tap(game, Keys.Escape);
                Assert.True(game.GameContext.Pause);
                Assert.True(fx.Paused);
                Vector2 still = Flyn(game);
                GameHarness.Hold(game, Keys.Right, 20);
                // Compared exactly, without the 2 px comparer: while paused, twenty frames of
                // Right must not move Flyn at all.
                Assert.Equal(still, Flyn(game));

                Command(game, "PauseResume");
                Assert.False(game.GameContext.Pause);
                Assert.False(fx.Paused);
                GameHarness.Hold(game, Keys.Right, 20);
                // After resuming, the same twenty frames carry him more than 100 px.
                Assert.True(Flyn(game).X > still.X + 100);

                // Quit leads to level 70 under the main menu; quitting there ends the game.
                Tap(game, Keys.Escape);
                Command(game, "PauseQuit");
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 70 && game.GameState == GameState.GAME, 300));
                Assert.True(game.UiManager.onMain);
                Command(game, "PauseQuit");
                // The second Quit, made on the main menu, sets the private exit flag, which is
                // read here through reflection.
                Assert.True((bool)typeof(Game).GetField("m_exit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game));
            }
        }

        [Fact]
        public void RestartReloadsTheLevelAndHomeGoesToTheWorldsHubWhereBothAreGreyed()
        {
            using (DrateLin.Game game = GameHarness.Start(31))
            {
                GameHarness.Frames(game, 30);
                // The spawn is taken after 30 frames, once Flyn has settled, and walking right
                // moves him off it before the restart.
                Vector2 spawn = Flyn(game);
                GameHarness.Hold(game, Keys.Right, 20);
                Tap(game, Keys.Escape);
                // In a normal level the pause's Restart button is enabled.
                Assert.True(PauseMovie(game).GetVariable("_level0.PauseRestartbtn.enabled").GetBool());
                Command(game, "PauseRestart");
                // One frame after Restart the game is already in LOADING_GAME, so a restart
                // reloads the level.
                Assert.Equal(GameState.LOADING_GAME, game.GameState);
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 300));
                GameHarness.Frames(game, 30);
                Assert.Equal(spawn, Flyn(game), new Vector2Comparer());

                Tap(game, Keys.Escape);
                Command(game, "PauseHome");
                // Home from level 31 leads to 30, the home of its world.
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 30 && game.GameState == GameState.GAME, 300));
                Tap(game, Keys.Escape);
                Assert.True(game.GameContext.Pause);
                // Pause does open on a world's home, but its Home button is disabled there.
                Assert.False(PauseMovie(game).GetVariable("_level0.PauseHomebtn.enabled").GetBool());

                // No pause on the hub/start level.
                Command(game, "PauseResume");
                // Level 75 is the hub, where Escape opens no pause.
                Assert.True(GoTo(game, 75));
                Tap(game, Keys.Escape);
                Assert.False(game.GameContext.Pause);
            }
        }

        [Fact]
        public void OptionsSetInThePauseMenuAreSavedAndReadOnTheNextStart()
        {
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                // A slot with a save (written as the end of a level writes it).
                game.GameSaveData.writeSaveFile(1);
                Tap(game, Keys.Escape);
                Command(game, "PauseOptionOpen");
                // VSync is on by default.
                Assert.True(PauseMovie(game).GetVariable("_level0.OptionVSync.selected").GetBool());
                Command(game, "PauseOptionLanguage", "French");
                // Apply takes one argument with semicolon-separated fields; after it, the config
                // holds volume 4 and the audio volume is 0.4, a tenth of it.
                Command(game, "PauseOptionApply", "1;false;4;false");
                Assert.False(PauseMovie(game).GetVariable("_level0.OptionVSync.selected").GetBool());
                // The language chosen before Apply is in force once Apply has run.
                Assert.Equal("Jouer", Scaleform.GFx.Translator.Translate("PlayButton", "Play"));
                Assert.False(game.m_graphicsDeviceManager.IsFullScreen);
                Assert.False(game.m_graphicsDeviceManager.SynchronizeWithVerticalRetrace);
                Assert.Equal(0.4f, game.AudioEngine.m_volume, 3);
            }
            // A fresh start with no level reads the saved config and applies it at once to the
            // display, the vertical sync, the volume and the translator.
            using (DrateLin.Game game = GameHarness.Start())
            {
                DrateLin.GameConfig config = game.getConfig();
                Assert.Equal(new object[] { "French", 4, false, false }, new object[] { config.language, config.Volume, config.VSync, config.isFullScreen });
                Assert.Equal("Quitter", Scaleform.GFx.Translator.Translate("QuitButton", "Quit"));
                Assert.False(game.m_graphicsDeviceManager.IsFullScreen);
                Assert.False(game.m_graphicsDeviceManager.SynchronizeWithVerticalRetrace);
                Assert.Equal(0.4f, game.AudioEngine.m_volume, 3);
            }
        }

        [Fact]
        public void KeyRemappedInThePauseMenuIsSavedAndReadOnTheNextStart()
        {
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                Tap(game, Keys.Escape);
                Command(game, "PauseMappingOpen");
                // Mapping entry 0 is jump: after this remap the keyboard list at index 0 holds Z,
                // and a default reset puts Space back there.
                Command(game, "PauseMappingStart", "jump");
                // Escape while waiting for a key cancels the remap and leaves the pause on.
                Tap(game, Keys.Escape);
                Assert.False(game.UiManager.m_pauseUI.onMappingState);
                Assert.True(game.GameContext.Pause);

                Command(game, "PauseMappingStart", "jump");
                Tap(game, Keys.Z);
                Assert.False(game.UiManager.m_pauseUI.onMappingState);
                // Z replaces the old key instead of joining it, since Single requires exactly one
                // key.
                Assert.Equal(Keys.Z, game.ControlerManager.getKeyboardMapping()[0].Single());
                // The mapping file is written at once, without any save file, unlike the options.
                Assert.True(File.Exists(SlotFile("MappingConfig.xml")));
            }
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                GameHarness.Frames(game, 30);
                // The Y of Flyn standing on the ground is the reference; screen Y grows downward,
                // so a jump lowers it.
                float ground = Flyn(game).Y;
                GameHarness.Hold(game, Keys.Space, 10);
                // Space no longer jumps in the new game (Y within 1 px), while Z lifts him more
                // than 20 px.
                Assert.Equal(ground, Flyn(game).Y, 1);
                GameHarness.Hold(game, Keys.Z, 10);
                Assert.True(Flyn(game).Y < ground - 20);
            }
        }

        [Fact]
        public void WithoutASaveTheNextStartKeepsTheDefaultOptions()
        {
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                Tap(game, Keys.Escape);
                Command(game, "PauseOptionOpen");
                Command(game, "PauseOptionLanguage", "French");
                Command(game, "PauseOptionApply", "1;false;4;false");
            }
            // Config.xml does hold French on disk, so the defaults below come from the missing
            // save and not from an unwritten file.
            Assert.Equal("French", XmlSerializable.LoadFromFile<DrateLin.GameConfig>(SlotFile("Config.xml")).language);
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                DrateLin.GameConfig config = game.getConfig();
                // The defaults are English, volume 10, VSync on and start level 1.
                Assert.Equal(new object[] { "English", 10, true, 1 }, new object[] { config.language, config.Volume, config.VSync, config.StartLevel });
                Assert.Equal("Play", Scaleform.GFx.Translator.Translate("PlayButton", "Play"));
            }
        }

        [Fact]
        public void PadMappingAndJumpForGlideGoThroughMappingConfigAndDefaultPutsThemBack()
        {
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                // A pad button bound to jump, as the mapping screen binds it.
                List<List<Buttons>> pad = game.ControlerManager.getPadMapping();
                // Only entry 0, jump, is changed in the pad mapping list; the others are kept as
                // read.
                pad[0] = new List<Buttons> { Buttons.Y };
                game.ControlerManager.setPadMapping(pad);
                Tap(game, Keys.Escape);
                Command(game, "PauseMappingJumpForGlide", "true");
            }
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                // Both the pad binding and the jump-for-glide flag survive into the next start.
                Assert.Equal(Buttons.Y, game.ControlerManager.getPadMapping()[0].Single());
                Assert.True(game.ControlerManager.m_JumpForGlide);
                Tap(game, Keys.Escape);
                // Default resets both the pad and the keyboard mapping, and the third game reads A
                // and Space for jump.
                Command(game, "PauseMappingDefault");
            }
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                Assert.Equal(Buttons.A, game.ControlerManager.getPadMapping()[0].Single());
                Assert.Equal(Keys.Space, game.ControlerManager.getKeyboardMapping()[0].Single());
            }
        }

        [Fact]
        public void TranslatorAnswersInTheLanguageLastApplied()
        {
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                DrateLin.Engine.UI.UIManager ui = game.UiManager;
                // A fresh slot translates into English.
                Assert.Equal("Play", Scaleform.GFx.Translator.Translate("PlayButton", "Play"));
                // A language chosen in the options waits for Apply.
                ui.storeLanguageChange("French");
                Assert.Equal("Play", Scaleform.GFx.Translator.Translate("PlayButton", "Play"));
                // Only restTranslator switches the dictionary; storeLanguageChange just keeps the
                // choice.
                ui.restTranslator("French");
                Assert.Equal("Jouer", Scaleform.GFx.Translator.Translate("PlayButton", "Play"));
                // A key the language lacks is blank, as is every key of a language with no dictionary.
                Assert.Equal("", Scaleform.GFx.Translator.Translate("CreditsButton", "Credits"));
                ui.restTranslator("Klingon");
                Assert.Equal("", Scaleform.GFx.Translator.Translate("PlayButton", "Play"));
            }
        }

        [Fact]
        public void GalleryUnlocksAPictureOnlyForFourWingsOfItsWorld()
        {
            using (DrateLin.Game game = GameHarness.Start(80))
            {
                Assert.True(GoTo(game, 75));
                // Placing Flyn at x 900 and walking right brings him to the gallery object, where
                // he is READING.
                game.LevelContainer.m_Player.setCenterPosition(new Vector2(900, 80));
                GameHarness.Frames(game, 30);
                GameHarness.Hold(game, Keys.Right, 40);
                Assert.Equal(PlayerStates.READING, game.LevelContainer.m_Player.po.m_State);
                // Entry 0 of collectedWings counts world 1's wings, the world of picture illu_1_1.
                game.GameSaveData.collectedWings[0] = 3;
                Tap(game, Keys.Space);
                Assert.False(game.GameSaveData.isBonusUnlock("illu_1_1.png"));

                game.GameSaveData.collectedWings[0] = 5;
                Tap(game, Keys.Space);
                Assert.True(game.GameSaveData.isBonusUnlock("illu_1_1.png"));
                // The unlock spends four wings: 5 - 4 = 1.
                Assert.Equal(1, game.GameSaveData.collectedWings[0]);
            }
        }

        /// <summary>
        /// Positions count as equal within 2 px. GetHashCode returns 0 for every vector, so equal
        /// vectors always share a hash and any hashing falls back to Equals.
        /// </summary>
        private class Vector2Comparer : IEqualityComparer<Vector2>
        {
            public bool Equals(Vector2 a, Vector2 b) { return (a - b).Length() < 2f; }
            public int GetHashCode(Vector2 v) { return 0; }
        }
    }
}
