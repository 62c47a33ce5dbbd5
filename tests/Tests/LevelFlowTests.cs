using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DrateLin.Actor.Enemies.Boss;
using DrateLin.Actor.PNJ;
using DrateLin.Engine;
using DrateLin.Engine.UI;
using ScaleformNet;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Tools;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// From level to level by the game's own paths. Levels 0, 10, 20, 30 and 40 are the worlds' homes (spawn, ground,
    /// the tree of level buttons: its base b0 right of the spawn, up b1 the world's first level, then right the next);
    /// the boss fights are on 8, 18, 28, 38 and 48, and x9 gathers the fight's data at its spawn, unlocks the next
    /// world's first level and has its exit right (9 to video 71, 19 to 72, 29 to 73, 39 to 74, 49 to 70); level 4 is
    /// the challenge; 41's exit leads to 42 (a pollen right of the spawn, thorns left).
    /// </summary>
    public class LevelFlowTests : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public LevelFlowTests()
        {
            GameHarness.UseTestContent();
            Dispose();
        }

        /// <summary>The ends of levels write the slot's save and start level: a fresh slot before and after.</summary>
        public void Dispose()
        {
            foreach (string name in new[] { "Config.xml", "MappingConfig.xml", "saveFile.dat", "saveBackupFile.dat" })
                File.Delete(PathManager.GetContentPath("Config\\slot1\\" + name));
        }

        private static bool At(DrateLin.Game game, int id)
        {
            return GameHarness.RunUntil(game, () => game.LevelContainer.m_levelId == id && game.GameState == GameState.GAME, 300);
        }

        /// <summary>Holds the key until the condition holds (at most 20 s of play), then lets it go.</summary>
        private static void Walk(DrateLin.Game game, Keys key, Func<bool> until)
        {
            GameHarness.Press(game, key);
            Assert.True(GameHarness.RunUntil(game, until, 1200));
            GameHarness.Release(game, key);
        }

        private static void Tap(DrateLin.Game game, Keys key)
        {
            GameHarness.Hold(game, key, 2);
            GameHarness.Frames(game, 5);
        }

        /// <summary>Pause, then Home: the world's home.</summary>
        private static void Home(DrateLin.Game game, int id)
        {
            Tap(game, Keys.Escape);
            Command(game.UiManager.m_pauseUI, "m_pauseInterface", "PauseHome");
            Assert.True(At(game, id));
        }

        /// <summary>A button of a movie runs fscommand(command, arg).</summary>
        private static void Command(object ui, string field, string command, string arg = "")
        {
            GFXInterface movie = (GFXInterface)ui.GetType().GetField(field, Any).GetValue(ui);
            movie.Invoke("fscommand", new List<GFXValue> { new GFXValue(command), new GFXValue(arg) });
        }

        private static GFXInterface ScoreMovie(DrateLin.Game game)
        {
            return (GFXInterface)typeof(ScoreUi).GetField("m_scoreInterface", Any).GetValue(game.UiManager.m_scoreUI);
        }

        /// <summary>On a home: walks into the tree's base, takes the moves, jumps on the button reached.</summary>
        private static void ChooseLevel(DrateLin.Game game, params Keys[] moves)
        {
            GameHarness.Frames(game, 30);
            Walk(game, Keys.Right, () => game.LevelContainer.m_Player.po.m_State == PlayerStates.IN_MENU);
            // A button reached holds still for 200 ms.
            foreach (Keys move in moves)
            {
                GameHarness.Hold(game, move, 2);
                GameHarness.Frames(game, 15);
            }
            GameHarness.Hold(game, Keys.Space, 2);
        }

        [Fact]
        public void LevelReachedThroughAnExit_ReactsToThePlayer_APickUpIsTakenAndThornsKill()
        {
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                Walk(game, Keys.Right, () => game.GameState == GameState.SCORE_LEVEL);
                Command(game.UiManager.m_scoreUI, "m_scoreInterface", "ScoreValidate");
                Assert.True(At(game, 42));
                CurrentLevelContext level = game.GameContext.CurrentLevelContext;
                Walk(game, Keys.Right, () => level.m_currentLevelPollen == 1);
                Walk(game, Keys.Left, () => game.LevelContainer.m_Player.po.m_State == PlayerStates.BACKCHECKPOINT);
                Assert.Equal(1, level.m_currentLevelDeathCount);
            }
        }

        [Fact]
        public void Home_IsTheWorldsHome_WhoseButtonsLeadToTheirUnlockedLevels()
        {
            using (DrateLin.Game game = GameHarness.Start())
            {
                Command(game.UiManager.m_pauseUI, "m_pauseInterface", "PausePlay");
                Assert.True(At(game, 80));
                Home(game, 0);
                // b1 holds level 1 (a new game's, played as 80); right of it b2 holds level 2.
                game.GameSaveData.UnlockLevel(2);
                ChooseLevel(game, Keys.Up, Keys.Right);
                Assert.True(At(game, 2));
            }
            // World 4's home: Electri's fight right of 31. World 5's: 41, 42, then Garbage's fight, whose button
            // isn't reached while it is locked (the player stays on 42's).
            using (DrateLin.Game game = GameHarness.Start(31))
            {
                game.GameSaveData.UnlockLevel(38);
                Home(game, 30);
                ChooseLevel(game, Keys.Up, Keys.Right);
                Assert.True(At(game, 38));
            }
            using (DrateLin.Game game = GameHarness.Start(42))
            {
                // As finishing 39 and 41 does.
                game.GameSaveData.UnlockLevel(41);
                game.GameSaveData.UnlockLevel(42);
                Home(game, 40);
                ChooseLevel(game, Keys.Up);
                Assert.True(At(game, 41));
                Home(game, 40);
                ChooseLevel(game, Keys.Up, Keys.Right, Keys.Right);
                Assert.True(At(game, 42));
                game.GameSaveData.UnlockLevel(48);
                Home(game, 40);
                ChooseLevel(game, Keys.Up, Keys.Right, Keys.Right);
                Assert.True(At(game, 48));
            }
        }

        [Fact]
        public void VideoLevels71To73_FollowTheWorldsEnds_AndReachHomesWhoseButtonsLeadToTheirLevels()
        {
            foreach (int[] path in new[] { new[] { 9, 71, 10, 11 }, new[] { 19, 72, 20, 21 }, new[] { 29, 73, 30, 31 } })
            {
                using (DrateLin.Game game = GameHarness.Start(path[0]))
                {
                    Walk(game, Keys.Right, () => game.GameState == GameState.SCORE_LEVEL);
                    Command(game.UiManager.m_scoreUI, "m_scoreInterface", "ScoreValidate");
                    Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.VIDEO && game.LevelContainer.m_levelId == path[1], 300));
                    Assert.True(At(game, path[2]));
                    ChooseLevel(game, Keys.Up);
                    Assert.True(At(game, path[3]));
                    Assert.Equal(path[2], game.getConfig().StartLevel);
                }
            }
            // Continue on the slot starts on the home it was left at.
            using (DrateLin.Game game = GameHarness.Start())
            {
                Command(game.UiManager.m_pauseUI, "m_pauseInterface", "PausePlay");
                Assert.True(At(game, 30));
            }
        }

        [Fact]
        public void BeatenBoss_LeadsOnToTheLevelAfterTheFight_NotBackToIt()
        {
            using (DrateLin.Game game = GameHarness.Start(8))
            {
                LevelContainer lc = game.LevelContainer;
                BossTricoton boss = (BossTricoton)lc.getObjectByName("boss");
                // Its last life, lost in the counter-attack a caught wing allows.
                boss.m_life = 1;
                game.GameContext.CurrentLevelContext.m_currentLevelWings = 1;
                game.GameContext.CurrentLevelContext.m_currentTotalScore = 1000;
                boss.ChangePhase = true;
                game.RunOneFrame();
                boss.onHit();
                Assert.True(GameHarness.RunUntil(game, () => boss.m_state == BossState.BROKEN_END, 60 * 20));
                int fight = game.GameContext.CurrentLevelContext.m_currentLevelTime;
                Walk(game, Keys.Right, () => game.GameState == GameState.LOADING_GAME);
                Assert.True(At(game, 9));
                Assert.Null(lc.getObjectByName("boss"));
                // Gathered once: the fight's score counts once.
                Assert.True(GameHarness.RunUntil(game, () => game.GameContext.CurrentLevelContext.m_currentLevelWings == 1, 60));
                Assert.Equal(1000, game.GameContext.CurrentLevelContext.m_currentTotalScore);

                // The fight's time and wing count with level 9's; its exit leads on to world 2.
                Walk(game, Keys.Right, () => game.GameState == GameState.SCORE_LEVEL);
                Assert.True(game.GameContext.CurrentLevelContext.m_currentLevelTime > fight);
                Assert.Equal(71, game.UiManager.m_scoreUI.nextLevelId);
                Assert.Contains(11, game.GameSaveData.m_unlockedLevel);
            }
        }

        [Fact]
        public void Challenge_LostToTheLine_IsRacedAgain_AndWon()
        {
            using (DrateLin.Game game = GameHarness.Start(4))
            {
                LevelContainer lc = game.LevelContainer;
                GameHarness.Hold(game, Keys.Enter, 2);
                Command(game.UiManager.m_noobUI, "m_noobInterface", "NoobRefuse", "false");
                GameHarness.Frames(game, 1);
                Walk(game, Keys.Right, () => lc.challengeSpeed > 0);
                // The line rises to the player and kills him: back at the spawn, the line stopped under it.
                Assert.True(GameHarness.RunUntil(game, () => lc.m_Player.po.m_State == PlayerStates.BACKCHECKPOINT, 1500));
                Assert.True(GameHarness.RunUntil(game, () => lc.m_Player.po.m_State == PlayerStates.IDLE, 300));
                Assert.Equal(0f, lc.challengeSpeed);
                Assert.Equal(lc.m_Player.m_RespawnPosition.Y + 1440, lc.garbagePosition.Y);

                // Back into the race: the line rises again, and the end wins the challenge.
                Walk(game, Keys.Right, () => lc.challengeSpeed > 0);
                Assert.Equal(1f, lc.challengeSpeed);
                Walk(game, Keys.Right, () => lc.challengeSucces);
                Assert.Equal(1, game.GameContext.CurrentLevelContext.m_currentLevelDeathCount);
                gamePnj korly = lc.m_allObj.OfType<gamePnj>().Single(p => p.po.name == "korly");
                Assert.True(GameHarness.RunUntil(game, () => korly.m_state == PNJState.HAPPY, 200));
            }
        }

        [Fact]
        public void EachShippedLevelFinished_GivesAPositiveScore()
        {
            using (DrateLin.Game game = GameHarness.Start())
            {
                foreach (string file in Directory.GetFiles(PathManager.GetContentPath("Levels"), "level*.xml"))
                {
                    int id = int.Parse(Path.GetFileNameWithoutExtension(file).Substring(5));
                    // Menus, videos and the worlds' homes are left, never finished.
                    if (id >= 50 || id % 10 == 0)
                        continue;
                    game.NextLevel(id);
                    Assert.True(At(game, id));
                    // As the end of a level saves it.
                    game.GameSaveData.SaveLevelData(id, game.LevelContainer.getWorldId(), game.LevelContainer);
                    Assert.True(game.GameContext.CurrentLevelContext.m_currentTotalScore > 0, "level " + id + ": " + game.GameContext.CurrentLevelContext.m_currentTotalScore);
                }
            }
        }

        [Fact]
        public void ScoreScreen_ShowsTheScoreThatWasSaved()
        {
            using (DrateLin.Game game = GameHarness.Start(41))
            {
                // Two minutes in: past the reference time (60 s), each frame costs points.
                game.GameContext.CurrentLevelContext.m_currentLevelTime = 120000;
                Walk(game, Keys.Right, () => game.GameState == GameState.SCORE_LEVEL);
                GameHarness.Hold(game, Keys.Enter, 2);
                GameHarness.Frames(game, 30);
                int saved = game.GameSaveData.getLevelSaveData(41, true).m_bestScore;
                Assert.Equal(18474, saved);
                Assert.Equal(saved, ScoreMovie(game).GetVariable("_level0.GlobalScore.TextCartouche.totalNb.text").GetInt());
            }
        }
    }
}
