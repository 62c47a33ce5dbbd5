/*
 * Plays small test levels through GameHarness. A test holds an arrow key until a trigger or script
 * has visibly fired, then checks what followed: game state, save and config files, camera, audio,
 * physics or score. Every test shares slot1 of the test content. The constructor keeps that slot's
 * Config.xml text and deletes both save files, and Dispose deletes them again and writes the kept
 * config back, so no test sees another's save. Walk drives the player and fails the test if its
 * condition never holds. Run starts one named script directly through the script manager and
 * returns its instance, so a test can read its timer.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using DrateLin.Engine.Script;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Tools;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// The triggers and the scripts they run, played on levels 11 (end, door
    /// to 13), 13 (teleport, group spawn), 15 (bumper, camera zone) and 17 (one script of each group,
    /// then EndLevel to 11). Right of the spawn is the first trigger named, left the second.
    /// </summary>
    public class PlayTriggerTests : IDisposable
    {
        /// <summary>
        /// Folder of slot1 inside the content path; the save, the backup save and Config.xml
        /// touched by the level-end tests all live here.
        /// </summary>
        private readonly string m_slot;
        /// <summary>
        /// Config.xml as it was before the test, or null when there was none; in that case Dispose
        /// leaves whatever config the game wrote.
        /// </summary>
        private readonly string m_config;

        public PlayTriggerTests()
        {
            // The end of a level writes the slot's save and config: start from none, put them back after.
            GameHarness.UseTestContent();
            m_slot = PathManager.GetContentPath("Config\\slot1");
            string file = Path.Combine(m_slot, "Config.xml");
            m_config = File.Exists(file) ? File.ReadAllText(file) : null;
            DeleteSave();
        }

        public void Dispose()
        {
            // Each game leaves its hidden splash open (one game a process in play); a test looking
            // for the first open form would find it.
            foreach (System.Windows.Forms.Form splash in System.Windows.Forms.Application.OpenForms.OfType<DrateLin.Forms.startingForm>().ToList())
                splash.Close();
            // Deleted again because the end-level tests write a fresh save into the slot.
            DeleteSave();
            if (m_config != null)
                File.WriteAllText(Path.Combine(m_slot, "Config.xml"), m_config);
        }

        private void DeleteSave()
        {
            // File.Delete raises no error for a file that does not exist, so a test that never
            // ended a level still gets through this.
            File.Delete(Path.Combine(m_slot, "saveFile.dat"));
            File.Delete(Path.Combine(m_slot, "saveBackupFile.dat"));
        }

        /// <summary>Holds the key until the condition holds (at most 5 s), then lets it go.</summary>
        private static void Walk(DrateLin.Game game, Keys key, Func<bool> until)
        {
            GameHarness.Press(game, key);
            // RunUntil's answer is asserted, so a trigger that never fires fails right here
            // instead of at a later check; 300 frames is 5 s at 60 frames a second.
            Assert.True(GameHarness.RunUntil(game, until, 300));
            GameHarness.Release(game, key);
        }

        private static ScriptInstance Run(DrateLin.Game game, string line)
        {
            // getScript takes only the first word, and its case does not matter, as the argument
            // test shows. The whole split line, name included, goes to RunOnly, so "ShakeCam 9"
            // gives the arguments ["ShakeCam", "9"] and a script's own values follow its name.
            ScriptInstance script = game.LevelContainer.getScript(line.Split(' ')[0]);
            game.ScriptManager.RunOnly(script, line.Split(' '));
            return script;
        }

        #region Triggers
        [Fact]
        public void EndLevelTrigger_SavesUnlocksRewritesTheStartLevelAndShowsTheScore()
        {
            using (DrateLin.Game game = GameHarness.Start(11))
            {
                // Right of the spawn on level 11 is the end trigger; SCORE_LEVEL marks that it
                // fired, and the player is then locked in place.
                Walk(game, Keys.Right, () => game.GameState == GameState.SCORE_LEVEL);
                Assert.Equal(PlayerStates.LOCK, game.LevelContainer.m_Player.po.m_State);
                Assert.Contains(13, game.GameSaveData.m_unlockedLevel);
                Hashtable saved;
                // The save file is a BinaryFormatter Hashtable. "level" holds the unlocked level
                // ids as a List<int>, and "levelData" plus a level id holds that level's values
                // joined by semicolons, total score first.
                using (FileStream f = File.OpenRead(Path.Combine(m_slot, "saveFile.dat")))
                    saved = (Hashtable)new BinaryFormatter().Deserialize(f);
                Assert.Contains(13, (System.Collections.Generic.List<int>)saved["level"]);
                Assert.StartsWith(game.GameContext.CurrentLevelContext.m_currentTotalScore + ";", (string)saved["levelData11"]);
                // Level 13 next is in world 2, whose first level is 10.
                Assert.Equal(10, game.getConfig().StartLevel);
                // Read back from disk too, so the new start level was written to Config.xml and
                // not only set in memory.
                Assert.Equal(10, XmlSerializable.LoadFromFile<DrateLin.GameConfig>(Path.Combine(m_slot, "Config.xml")).StartLevel);
            }
        }

        [Fact]
        public void ToSpecificLevel_LoadsTheLevelItNames()
        {
            using (DrateLin.Game game = GameHarness.Start(11))
            {
                // The door trigger left of the spawn first puts the game into LOADING_GAME; the
                // load then has up to 120 frames to reach GAME.
                Walk(game, Keys.Left, () => game.GameState == GameState.LOADING_GAME);
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 120));
                Assert.Equal(13, game.LevelContainer.m_levelId);
                Assert.Contains(13, game.GameSaveData.m_unlockedLevel);
            }
        }

        [Fact]
        public void TeleportationTrigger_MovesThePlayerToItsWorldTag()
        {
            using (DrateLin.Game game = GameHarness.Start(13))
            {
                Player flyn = game.LevelContainer.m_Player;
                // X below -1000 only tells that the jump happened; the exact position is checked
                // next, rounded to whole units, against the world tag at (-1500, 0).
                Walk(game, Keys.Right, () => flyn.GetCenterPosition().X < -1000);
                Assert.Equal(-1500, flyn.GetCenterPosition().X, 0);
                Assert.Equal(0, flyn.GetCenterPosition().Y, 0);
            }
        }

        [Fact]
        public void SpawnGroupe_BringsItsGroupIn()
        {
            using (DrateLin.Game game = GameHarness.Start(13))
            {
                // Single asserts that group 1 holds exactly one object; before its trigger that
                // object is not among the level's live objects.
                GameObject pollen = game.LevelContainer.getgroupe(1).Single();
                Assert.DoesNotContain(pollen, game.LevelContainer.m_allObj);
                Walk(game, Keys.Left, () => game.LevelContainer.m_allObj.Contains(pollen));
                // Once spawned, the object also has a physics body, not only a place in m_allObj.
                Assert.NotNull(pollen.m_body);
            }
        }

        [Fact]
        public void Bumper_ThrowsThePlayerUp()
        {
            using (DrateLin.Game game = GameHarness.Start(15))
            {
                Player flyn = game.LevelContainer.m_Player;
                // FreezeControl above zero is the sign that the bumper hit; the X taken then is
                // the reference for the frozen frames.
                Walk(game, Keys.Right, () => flyn.FreezeControl > 0);
                float x = flyn.GetCenterPosition().X;
                GameHarness.Hold(game, Keys.Right, 10);
                // Thrown up at strength 100 / 10, the controls frozen meanwhile.
                Assert.True(flyn.GetCenterPosition().Y < -50, "Y " + flyn.GetCenterPosition().Y);
                // With Right held for 10 frames the player moved less than 5 units sideways, so
                // the freeze swallowed the input. Y below -50 is upward, as negative Y is up here.
                Assert.InRange(flyn.GetCenterPosition().X, x - 5, x + 5);
            }
        }

        [Fact]
        public void GameCameraTrigger_ZoomsAndMovesTheCameraWhileInside()
        {
            using (DrateLin.Game game = GameHarness.Start(15))
            {
                GameCamera camera = game.Camera;
                // Entering the zone left of the spawn switches the camera to CINEMATIC; 60 frames
                // (1 s) leave time for the 0.5 s zoom.
                Walk(game, Keys.Left, () => camera.State == CameraState.CINEMATIC);
                GameHarness.Frames(game, 60);
                // Zoom 2 reached in 0.5 s; the camera travels to the tag "View" (-350, -600 in the level).
                Assert.Equal(2f, camera.m_Zoom, 1);
                Assert.True(camera.Position.Y > 300, "camera " + camera.Position);
                // Walking on out of the zone gives the camera back to NORMAL, and another second
                // of frames takes the zoom back to 1.
                Walk(game, Keys.Left, () => camera.State == CameraState.NORMAL);
                GameHarness.Frames(game, 60);
                Assert.Equal(1f, camera.m_Zoom, 1);
            }
        }

        [Fact]
        public void ExecuteScriptTrigger_RunsItsLinesWithTheirArgumentsOnEntryAndItsEffectOutOnExit()
        {
            using (DrateLin.Game game = GameHarness.Start(17))
            {
                ScriptManager scripts = game.ScriptManager;
                // The trigger's entry lines set the global Door to 1; its exit effect sets it to 2
                // once the player walks on out to the right, past X 250.
                Walk(game, Keys.Right, () => scripts.GetGlobalVariable("Door") != 0);
                Assert.Equal(1f, scripts.GetGlobalVariable("Door"));
                Walk(game, Keys.Right, () => scripts.GetGlobalVariable("Door") != 1);
                Assert.Equal(2f, scripts.GetGlobalVariable("Door"));
                Assert.True(game.LevelContainer.m_Player.GetCenterPosition().X > 250);
            }
        }
        #endregion

        #region Script groups (level 17: the trigger right of the spawn, EndLevel past the wall)
        [Fact]
        public void LevelFlow_EndLevelGoesToItsLevelAfterItsSleepsAndEnds()
        {
            using (DrateLin.Game game = GameHarness.Start(17))
            {
                Player flyn = game.LevelContainer.m_Player;
                // The EndLevel script is found by its type in the running list, which shows that
                // the trigger started it.
                Walk(game, Keys.Right, () => game.ScriptManager.m_runningScript.Any(s => s.m_script is DrateLin.Engine.Script.TempScripts.ScriptEndLevel));
                // 180 frames cover the script's sleep, its fade and the load of level 11. Once
                // there the running list is empty, so the ended script was removed and none
                // carried over.
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 11 && game.GameState == GameState.GAME, 180));
                Assert.Empty(game.ScriptManager.m_runningScript);
            }
        }

        [Fact]
        public void CameraAndEffects_ShakeCamShakesForItsDuration()
        {
            using (DrateLin.Game game = GameHarness.Start(17))
            {
                // ShakeCam from this trigger has no amplitude argument, so it shakes at the
                // default 5; the shake must end within 40 frames.
                Walk(game, Keys.Right, () => game.Camera.m_shaking);
                Assert.Equal(5f, game.Camera.m_amplitude);
                Assert.True(GameHarness.RunUntil(game, () => !game.Camera.m_shaking, 40));
            }
        }

        [Fact]
        public void Audio_PlayMusicStartsTheNamedMusic()
        {
            using (DrateLin.Game game = GameHarness.Start(17))
            {
                // The level's own music event is kept, to tell when PlayMusic swaps in another
                // one.
                Fmod.net.Event level = game.AudioEngine.m_eventMusic;
                Walk(game, Keys.Right, () => game.AudioEngine.m_eventMusic != level);
                Assert.True(game.AudioEngine.m_eventMusic.Playing);
            }
        }

        [Fact]
        public void Physics_KillShapeOpensTheWall()
        {
            using (DrateLin.Game game = GameHarness.Start(17))
            {
                Walk(game, Keys.Right, () => game.LevelContainer.m_Player.GetCenterPosition().X > 600);
                // X past 600 means the player went through the wall; the shape's contact solver
                // now collides with nothing, which is what KillShape left behind.
                Assert.Equal(COLLID_WITH.NONE, ((DrateLin.Engine.Physic.ContactSolver.contactSolver)game.LevelContainer.getShape("Wall")._userData).m_type);
            }
        }

        [Fact]
        public void Animation_PlayActorAnimPlaysItsAnimationsInTurn()
        {
            using (DrateLin.Game game = GameHarness.Start(17))
            {
                GameObject actor = game.LevelContainer.getObjectByName("Actor");
                Walk(game, Keys.Right, () => actor.m_apm.GetCurrentAnimationName() == "open");
                // "idle" waits for the end of "open" (a placeholder movie: 24 frames at 24 fps).
                Assert.Equal(new[] { "idle" }, actor.preparAnim);
                // 24 frames at 24 fps is 1 s, about 60 game frames; 90 frames leave margin for
                // "idle" to take over.
                Assert.True(GameHarness.RunUntil(game, () => actor.m_apm.GetCurrentAnimationName() == "idle", 90));
            }
        }
        #endregion

        #region Rules: script arguments, sleep and end; the score at the level's end
        [Fact]
        public void Scripts_ReadArgumentsAfterTheirName_MissingOnesDefault_BadNumbersReadZero()
        {
            using (DrateLin.Game game = GameHarness.Start(75))
            {
                // Script names are looked up regardless of case, and an unknown name gives null
                // rather than an error.
                Assert.Same(game.LevelContainer.getScript("SetGlobalVar"), game.LevelContainer.getScript("setglobalvar"));
                Assert.Null(game.LevelContainer.getScript("NoSuchScript"));
                // With no argument ShakeCam uses the default amplitude 5; "ShakeCam 9" reads its
                // first value after the name as 9.
                Run(game, "ShakeCam");
                Assert.Equal(5f, game.Camera.m_amplitude);
                Run(game, "ShakeCam 9");
                Assert.Equal(9f, game.Camera.m_amplitude);
                // A value that is no number still creates the variable, at 0.
                Run(game, "SetGlobalVar Speed abc");
                Assert.True(game.ScriptManager.m_GlobalVariable.ContainsKey("Speed"));
                Assert.Equal(0f, game.ScriptManager.GetGlobalVariable("Speed"));
                // A delay that is no number is no delay: the fade starts at the first frame.
                ScriptInstance end = Run(game, "EndLevel 13 x");
                game.RunOneFrame();
                // After a single frame the timer already holds 600, the fade's length in
                // milliseconds.
                Assert.Equal(600, end.m_script.timer);
            }
        }

        [Fact]
        public void Scripts_SleepForTheirTimeThenGoOn_AndLeaveTheRunningListOnceEnded()
        {
            using (DrateLin.Game game = GameHarness.Start(75))
            {
                ScriptInstance end = Run(game, "EndLevel 13 100");
                BaseScript script = end.m_script;
                // The delay argument lands in the timer as milliseconds.
                Assert.Equal(100, script.timer);
                // Each frame takes its milliseconds off (16 at 60 fps): 6 frames leave it waiting.
                GameHarness.Frames(game, 6);
                // 100 - 96 = 4 ms left, so the script still sleeps.
                Assert.Equal(100 - 6 * 16, script.timer);
                // The seventh frame takes the timer past zero; the script goes on to its fade and
                // the timer is set to 600.
                game.RunOneFrame();
                Assert.Equal(600, script.timer);
                // 600 ms at 16 ms a frame needs 38 frames, inside the 40 allowed. The end puts the
                // game into LOADING_GAME and drops the instance from the running list.
                Assert.True(GameHarness.RunUntil(game, () => script.ended, 40));
                Assert.Equal(GameState.LOADING_GAME, game.GameState);
                Assert.DoesNotContain(end, game.ScriptManager.m_runningScript);
                // Up to 10 more frames for the load of level 13, the level named in the line.
                Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == 13, 10));
            }
        }

        [Fact]
        public void Score_AtTheEnd_CountsPollenWingsDeathsTimeAndPets()
        {
            using (DrateLin.Game game = GameHarness.Start(11))
            {
                CurrentLevelContext level = game.GameContext.CurrentLevelContext;
                // All the pollen (a wing more), 3 deaths (5000 - 3 x 500), past 5 x 60 s (no time
                // points), a pet (x 4/3): (2 x 100 + 2 x 1000 + 0 + 3500) x 4/3.
                level.m_currentLevelPollen = level.m_currentLevelPollenMax = 2;
                level.m_currentLevelWings = 1;
                level.m_currentLevelDeathCount = 3;
                level.m_currentLevelTime = 300000;
                level.m_nbPetUnlocked = 1;
                Walk(game, Keys.Right, () => game.GameState == GameState.SCORE_LEVEL);
                // The one wing set here plus the one earned for all the pollen make 2.
                Assert.Equal(2, level.m_currentLevelWings);
                Assert.Equal(7600, level.m_currentTotalScore);
                // The same 7600 is stored as the level's best score in the save data.
                Assert.Equal(7600, game.GameSaveData.getLevelSaveData(11, true).m_bestScore);
            }
        }

        [Fact]
        public void Score_OfAChallengeInNoobMode_IsTheTimeAlone()
        {
            using (DrateLin.Game game = GameHarness.Start(11))
            {
                CurrentLevelContext level = game.GameContext.CurrentLevelContext;
                // Both flags are set on the loaded level before it ends; the 3 pollen and 12
                // deaths would change a normal score but leave this one at 10000.
                game.LevelContainer.isChallenge = true;
                game.LevelContainer.challengeNoobMode = true;
                level.m_currentLevelPollen = 3;
                level.m_currentLevelDeathCount = 12;
                Walk(game, Keys.Right, () => game.GameState == GameState.SCORE_LEVEL);
                Assert.Equal(10000, level.m_currentTotalScore);
            }
        }
        #endregion
    }
}
