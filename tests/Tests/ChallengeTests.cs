using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DrateLin.Actor.PNJ;
using DrateLin.Engine.UI;
using ScaleformNet;
using ToMapEditor.Selectable.Physicobject;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// Challenge mode on level 4 (Content/Levels/level4.xml): spawn at (0, 0) under
    /// the challenge world tag; checkpoint at x -600 whose script is ChallengeFail; from x 200 the race zone
    /// (StartChallenge + SetChallengeSpeed 100, once) and at x 200 SetChallengeSpeed 100 again on each way in; at x 800
    /// SetChallengePause 1500; the caged Korly at x 2000; at x 2300
    /// ChallengeEnded fall; the wall EndShape at x 2600 and behind it the exit to level 5 (group 10). The rival "dyer" is group 1000.
    /// </summary>
    public class ChallengeTests
    {
        // One frame is 16 ms of game time: speed 1 (100 %) raises the line 1.6 px a frame, 100 px a second.
        private const float LinePerFrame = 1.6f;

        [Fact]
        public void StartChallenge_BringsTheRival_AndRaisesTheLineAtTheSetSpeed()
        {
            using (DrateLin.Game game = Answered("NoobRefuse"))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                StartRace(game);
                Assert.Equal(dyerChallengeStat.TAUNT, Dyer(game).m_DyerState);
                Assert.Equal(1f, lc.challengeSpeed);
                float y = lc.garbagePosition.Y;
                GameHarness.Frames(game, 60);
                Assert.Equal(y - 60 * LinePerFrame, lc.garbagePosition.Y, 2);

                // The cut-scene ends, the rival leaves with it; the line goes on rising.
                Assert.True(GameHarness.RunUntil(game, () => Dyer(game) == null, 600));
                y = lc.garbagePosition.Y;
                GameHarness.Frames(game, 10);
                Assert.Equal(y - 10 * LinePerFrame, lc.garbagePosition.Y, 2);
            }
        }

        [Fact]
        public void SetChallengePause_HoldsTheLine_ThenItRisesAgain()
        {
            using (DrateLin.Game game = Answered("NoobRefuse"))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                StartRace(game);
                GameHarness.Press(game, Keys.Right);
                Assert.True(GameHarness.RunUntil(game, () => lc.challengePauseTime > 0, 900));
                GameHarness.Release(game, Keys.Right);
                float y = lc.garbagePosition.Y;
                GameHarness.Frames(game, 90);
                Assert.Equal(y, lc.garbagePosition.Y);
                Assert.True(GameHarness.RunUntil(game, () => lc.garbagePosition.Y < y, 10));
            }
        }

        [Fact]
        public void LineReachingThePlayer_KillsHim_AndIsResetUnderWhereHeRespawns()
        {
            using (DrateLin.Game game = Answered("NoobRefuse"))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                DrateLin.Actor.Players.Player flyn = lc.m_Player;
                StartRace(game);
                Assert.True(GameHarness.RunUntil(game, () => flyn.po.m_State == PlayerStates.BACKCHECKPOINT, 1200));
                Assert.Equal(0f, lc.challengeSpeed);
                Assert.Equal(1, game.GameContext.CurrentLevelContext.m_currentLevelDeathCount);

                // No checkpoint taken: back at the spawn, the line 1440 under it, stopped.
                Assert.True(GameHarness.RunUntil(game, () => flyn.GetCenterPosition().X < 100, 200));
                GameHarness.Frames(game, 30);
                Assert.Equal(flyn.m_RespawnPosition.Y + 1440, lc.garbagePosition.Y);
            }
        }

        [Fact]
        public void ReachingTheEnd_WinsTheChallenge_FreesThePnj_AndOpensTheExit()
        {
            using (DrateLin.Game game = Answered("NoobRefuse"))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                StartRace(game);
                GameHarness.Press(game, Keys.Right);
                Assert.True(GameHarness.RunUntil(game, () => lc.challengeSucces, 900));
                Assert.Equal(1f, game.ScriptManager.GetGlobalVariable("ChallengeEnded"));

                // ChallengeEnded makes Korly happy; at the end of its wake-up it runs EndChallengeGeneric: the wall
                // EndShape lets the player through and the exit (group 10) is in play.
                gamePnj korly = lc.m_allObj.OfType<gamePnj>().Single(p => p.po.name == "korly");
                Assert.True(GameHarness.RunUntil(game, () => korly.m_state == PNJState.HAPPY, 200));
                Assert.True(GameHarness.RunUntil(game, () => lc.m_Player.gameposition.X > 2700, 300));
                GameHarness.Release(game, Keys.Right);
                Assert.Contains(lc.m_triggerDictionary[10], t => t.m_body != null);
            }
        }

        [Fact]
        public void NoobMode_IsOfferedWhenTheLevelStarts_AndTaken()
        {
            using (DrateLin.Game game = GameHarness.Start(4))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                Assert.True(game.GameContext.challengePause);
                float x = lc.m_Player.gameposition.X;
                GameHarness.Hold(game, Keys.Right, 30);
                Assert.Equal(x, lc.m_Player.gameposition.X);

                Answer(game, "NoobAccept", "false");
                Assert.True(lc.challengeNoobMode);
                Assert.False(game.GameContext.challengePause);
                GameHarness.Hold(game, Keys.Right, 30);
                Assert.True(lc.m_Player.gameposition.X > x);
            }
        }

        // --- the rules under them ---

        [Fact]
        public void SetChallengeSpeed_ReadsAPercentage_AnUnreadableOneStopsTheLine_AndSetChallengePauseNeedsANumber()
        {
            using (DrateLin.Game game = Answered("NoobRefuse"))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                Run(game, "SetChallengeSpeed", "50");
                Assert.Equal(0.5f, lc.challengeSpeed);
                Run(game, "SetChallengePause", "soon");
                float y = lc.garbagePosition.Y;
                GameHarness.Frames(game, 10);
                Assert.Equal(y - 10 * LinePerFrame / 2, lc.garbagePosition.Y, 2);
                Run(game, "SetChallengeSpeed", "fast");
                Assert.Equal(0f, lc.challengeSpeed);
            }
        }

        [Fact]
        public void ResetAtACheckpoint_PutsTheLineUnderIt_AndRunsItsChallengeFail()
        {
            using (DrateLin.Game game = Answered("NoobRefuse"))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                DrateLin.Actor.Players.Player flyn = lc.m_Player;
                StartRace(game);
                // After the cut-scene (the rival leaves with it), back to the checkpoint.
                Assert.True(GameHarness.RunUntil(game, () => Dyer(game) == null, 600));
                GameHarness.Press(game, Keys.Left);
                Assert.True(GameHarness.RunUntil(game, () => flyn.m_currentCheckpoint != null, 300));
                GameHarness.Release(game, Keys.Left);
                Assert.Equal(flyn.m_currentCheckpoint.gameposition.Y + 1440, lc.garbagePosition.Y);
                Assert.Equal(0f, lc.challengeSpeed);

                // ChallengeFail: the rival comes back and shouts, the PNJs are lost, and the challenge can't be won.
                Assert.True(GameHarness.RunUntil(game, () => Dyer(game) != null && Dyer(game).m_DyerState == dyerChallengeStat.SHOUT, 200));
                Assert.Equal(1f, game.ScriptManager.GetGlobalVariable("PNJKilled"));
                gamePnj korly = lc.m_allObj.OfType<gamePnj>().Single(p => p.po.name == "korly");
                Assert.True(GameHarness.RunUntil(game, () => korly.m_state == PNJState.DEAD, 2));
                Run(game, "ChallengeEnded");
                Assert.False(lc.challengeSucces);
            }
        }

        [Fact]
        public void NotAskingAgain_KeepsNoobModeOnRestart_AndNoobModeScoresOnTimeOnly()
        {
            using (DrateLin.Game game = Answered("NoobAccept", "true"))
            {
                DrateLin.Engine.LevelContainer lc = game.LevelContainer;
                game.UiManager.onRestart();
                Assert.True(GameHarness.RunUntil(game, () => game.GameState != DrateLin.Engine.GameState.GAME, 5));
                Assert.True(GameHarness.RunUntil(game, () => game.GameState == DrateLin.Engine.GameState.GAME, 300));
                Assert.True(lc.isChallenge);
                Assert.False(game.GameContext.challengePause);
                Assert.True(lc.challengeNoobMode);

                // Within the reference time (60 s, the spawn tag's): 10000, without the bonus for no death.
                game.GameSaveData.SaveLevelData(4, 1, lc);
                Assert.Equal(10000, game.GameContext.CurrentLevelContext.m_currentTotalScore);
            }
        }

        private static DrateLin.Game Answered(string command, string dontAskAgain = "false")
        {
            DrateLin.Game game = GameHarness.Start(4);
            Answer(game, command, dontAskAgain);
            return game;
        }

        /// <summary>The player's choice in NoobUI.swf: Enter goes to the movie, which raises its FSCommand.</summary>
        private static void Answer(DrateLin.Game game, string command, string dontAskAgain)
        {
            GameHarness.Hold(game, Keys.Enter, 2);
            GFXInterface movie = (GFXInterface)typeof(NoobUI).GetField("m_noobInterface", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(game.UiManager.m_noobUI);
            movie.Invoke("fscommand", new List<GFXValue> { new GFXValue(command), new GFXValue(dontAskAgain) });
            GameHarness.Frames(game, 1);
        }

        /// <summary>Walks right into the race zone.</summary>
        private static void StartRace(DrateLin.Game game)
        {
            GameHarness.Press(game, Keys.Right);
            Assert.True(GameHarness.RunUntil(game, () => game.LevelContainer.challengeSpeed > 0, 120));
            GameHarness.Release(game, Keys.Right);
        }

        private static DyerChallenge Dyer(DrateLin.Game game)
        {
            return game.LevelContainer.m_allObj.OfType<DyerChallenge>().SingleOrDefault();
        }

        private static void Run(DrateLin.Game game, params string[] line)
        {
            game.ScriptManager.RunOnly(game.LevelContainer.getScript(line[0]), line);
        }
    }
}
