/*
 * Drives the game from the keyboard on levels 5 and 6 and checks checkpoint capture, character
 * changes on exit, deaths and respawn, pick-up counters, the bubble slot, breakable blocks and the
 * cache's fade. Each test starts a fresh game with GameHarness.Start and disposes it at the end.
 * In between it presses and releases keys, steps frames and polls conditions with RunUntil. It
 * then asserts on the player's state and position and on the current level context. The helpers
 * re-read the hero on every call because an exit can replace it with another character.
 */
using System;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Players;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checkpoints, death and respawn, and pick-ups, played with keys on the shipped levels:
    /// level 5, a checkpoint 400 right of the spawn (exits right and left to
    /// Flyn, up to Lyft; its script sets "checkpointScript") and a HittingTrigger 400 left; level 6, a wing (200),
    /// a pollen (300), a bubble slot (700, its script sets "slotScript"), a cache (1000), a checkpoint in the air
    /// (-300, exits left to Ywok, up to Nyls) and a breakable block (-550); level 7, a Shooter 300 left.
    /// </summary>
    public class PlayCheckpointTests
    {
        /// <summary>
        /// Read from LevelContainer on each call rather than cached, since a checkpoint exit can
        /// swap in a new Player object (the Lyft test checks this).
        /// </summary>
        private static Player Hero(DrateLin.Game g)
        {
            return g.LevelContainer.m_Player;
        }

        /// <summary>
        /// Centre X of the current hero, in the same units as the level distances the tests compare
        /// it with (400 for the level 5 checkpoint, -200 near the level 6 air checkpoint).
        /// </summary>
        private static float X(DrateLin.Game g)
        {
            return Hero(g).GetCenterPosition().X;
        }

        /// <summary>
        /// Deaths in the current level only; the respawn tests expect it to go 1, then 2.
        /// </summary>
        private static int Deaths(DrateLin.Game g)
        {
            return g.GameContext.CurrentLevelContext.m_currentLevelDeathCount;
        }

        /// <summary>
        /// The state lives on the hero's po object, so this follows whichever character is current.
        /// </summary>
        private static bool InState(DrateLin.Game g, PlayerStates state)
        {
            return Hero(g).po.m_State == state;
        }

        /// <summary>Holds a key until the condition holds (at most 10 s of play).</summary>
        private static void HoldUntil(DrateLin.Game g, Keys key, Func<bool> done)
        {
            GameHarness.Press(g, key);
            // 600 frames is the cap. If the condition is never met, the assert fails the test
            // before the key is released.
            Assert.True(GameHarness.RunUntil(g, done, 600));
            GameHarness.Release(g, key);
        }

        /// <summary>Jumps with a direction held, as one leaves a checkpoint.</summary>
        private static void JumpToward(DrateLin.Game g, Keys direction)
        {
            // The direction goes down two frames before Space, so it is already held when the jump
            // starts and picks the exit. It is released right after, so it does not keep steering.
            GameHarness.Press(g, direction);
            GameHarness.Frames(g, 2);
            GameHarness.Hold(g, Keys.Space, 2);
            GameHarness.Release(g, direction);
        }

        /// <summary>Level 6: runs left from the right of the air checkpoint and jumps into it.</summary>
        private static void JumpIntoTheAirCheckpoint(DrateLin.Game g)
        {
            GameHarness.Press(g, Keys.Left);
            // Left stays held through the jump below, so the jump carries the player left into the
            // checkpoint at -300.
            Assert.True(GameHarness.RunUntil(g, () => X(g) < -200, 120));
            HoldUntil(g, Keys.Space, () => InState(g, PlayerStates.INTUBE));
            GameHarness.Release(g, Keys.Left);
        }

        // Touching a checkpoint makes it current and holds the player; a jump out takes its exit's character.
        [Fact]
        public void Checkpoint_HoldsThePlayer_AndItsUpExitSwitchesToLyft()
        {
            using (DrateLin.Game g = GameHarness.Start(5))
            {
                Player flyn = Hero(g);
                // Walking right from the spawn reaches the checkpoint at 400, which captures the
                // player into INTUBE.
                HoldUntil(g, Keys.Right, () => InState(g, PlayerStates.INTUBE));
                CheckPoint check = flyn.m_currentCheckpoint;
                Assert.NotNull(check);
                // The checkpoint's script sets the global when the checkpoint is taken.
                Assert.Equal(1f, g.ScriptManager.GetGlobalVariable("checkpointScript"));
                // After a second the player is still held and centred on the checkpoint (compared
                // at zero decimals).
                GameHarness.Frames(g, 60);
                Assert.True(InState(g, PlayerStates.INTUBE));
                Assert.Equal(check.GetCenterPosition().X, X(g), 0);

                // The up exit leads to Lyft. The old Flyn goes inactive, and the new hero keeps
                // the same checkpoint and leaves moving upward (negative Y speed).
                JumpToward(g, Keys.Up);
                Assert.IsType<Lyft>(Hero(g));
                Assert.False(flyn.isActive);
                Assert.Same(check, Hero(g).m_currentCheckpoint);
                Assert.True(Hero(g).speed.Y < 0);
                Assert.True(Hero(g).m_visible);
                Assert.True(GameHarness.RunUntil(g, () => InState(g, PlayerStates.IDLE), 60));
            }
        }

        // A hazard kills; the player comes back held at the current checkpoint, whose script runs; Back returns there.
        [Fact]
        public void Hazard_Kills_PlayerComesBackAtTheCheckpoint_AndTheBackKeyReturnsThere()
        {
            using (DrateLin.Game g = GameHarness.Start(5))
            {
                HoldUntil(g, Keys.Right, () => InState(g, PlayerStates.INTUBE));
                // Cleared here so that the later check that it is 1 proves the script ran again on
                // respawn.
                g.ScriptManager.SetGlobalVariable("checkpointScript", 0);
                JumpToward(g, Keys.Left);
                // Running left from the checkpoint reaches the HittingTrigger near -400.
                // BACKCHECKPOINT is the state the death puts the player in.
                HoldUntil(g, Keys.Left, () => InState(g, PlayerStates.BACKCHECKPOINT));
                Assert.True(X(g) < -300);
                Assert.Equal(1, Deaths(g));
                // Within 120 frames the player is held again at the checkpoint's X of 400.
                Assert.True(GameHarness.RunUntil(g, () => InState(g, PlayerStates.INTUBE), 120));
                Assert.Equal(400, X(g), 0);
                Assert.Equal(1f, g.ScriptManager.GetGlobalVariable("checkpointScript"));

                JumpToward(g, Keys.Right);
                HoldUntil(g, Keys.Right, () => X(g) > 700);
                // Two frames of Back past X 700 send the player to the checkpoint the same way a
                // death does, and it counts as the second death.
                GameHarness.Hold(g, Keys.Back, 2);
                Assert.True(InState(g, PlayerStates.BACKCHECKPOINT));
                Assert.True(GameHarness.RunUntil(g, () => InState(g, PlayerStates.INTUBE), 120));
                Assert.Equal(400, X(g), 0);
                Assert.Equal(2, Deaths(g));
            }
        }

        // Wing and pollen raise the level's counters; singing in the subtil view spends the wing into the slot.
        [Fact]
        public void PickUps_RaiseTheCounters_AndASungWingFillsTheSlotAndRunsItsScript()
        {
            using (DrateLin.Game g = GameHarness.Start(6))
            {
                DrateLin.Engine.CurrentLevelContext level = g.GameContext.CurrentLevelContext;
                // Past 690 the run has crossed the wing at 200 and the pollen at 300. The counters
                // are polled, so a pick-up that lands a few frames late still passes.
                HoldUntil(g, Keys.Right, () => X(g) > 690);
                Assert.True(GameHarness.RunUntil(g, () => level.m_currentLevelWings == 1, 120));
                Assert.Equal(1, level.m_currentLevelPollen);

                // Tab switches to the subtil (NIGHT) view, which the slot needs for singing to
                // fill it.
                GameHarness.Hold(g, Keys.Tab, 2);
                Assert.Equal(Vision_Layer.NIGHT, g.GameContext.vision);
                // The slot is found by its level name; its physics object is cast to B2BulleSlot
                // to read isFull.
                B2BulleSlot slot = (B2BulleSlot)g.LevelContainer.getObjectByName("Slot").po;
                // X held makes Flyn sing. The slot fills, takes the wing (count back to 0) and
                // runs its script.
                GameHarness.Press(g, Keys.X);
                Assert.True(GameHarness.RunUntil(g, () => slot.isFull, 120));
                GameHarness.Release(g, Keys.X);
                Assert.Equal(0, level.m_currentLevelWings);
                Assert.Equal(1f, g.ScriptManager.GetGlobalVariable("slotScript"));
            }
        }

        /// <summary>
        /// The level 5 checkpoint has exits right, left and up, but none down. The right exit leads
        /// to Flyn, the character already in play.
        /// </summary>
        [Fact]
        public void Checkpoint_KeepsThePlayerWhenNoExitLiesThatWay_AndAnExitToTheSameCharacterKeepsIt()
        {
            using (DrateLin.Game g = GameHarness.Start(5))
            {
                Player flyn = Hero(g);
                HoldUntil(g, Keys.Right, () => InState(g, PlayerStates.INTUBE));
                // With no exit below, a jump toward Down leaves the player held.
                JumpToward(g, Keys.Down);
                GameHarness.Frames(g, 30);
                Assert.True(InState(g, PlayerStates.INTUBE));

                // An exit to the same character keeps the same Player object. The player moves to
                // INCHECKPOINT with the checkpoint's m_onCollid off, leaves that state within 60
                // frames and can then run past 700.
                JumpToward(g, Keys.Right);
                Assert.Same(flyn, Hero(g));
                Assert.True(InState(g, PlayerStates.INCHECKPOINT));
                Assert.False(flyn.m_currentCheckpoint.m_onCollid);
                Assert.True(GameHarness.RunUntil(g, () => !InState(g, PlayerStates.INCHECKPOINT), 60));
                HoldUntil(g, Keys.Right, () => X(g) > 700);
            }
        }

        /// <summary>
        /// No checkpoint has been taken, so Back does nothing and a death returns to the spawn.
        /// </summary>
        [Fact]
        public void WithoutCheckpoint_BackDoesNothing_AndADeathReturnsToTheSpawnReadyToDieAgain()
        {
            using (DrateLin.Game g = GameHarness.Start(5))
            {
                GameHarness.Frames(g, 30);
                // Back held for two frames without a checkpoint does not start BACKCHECKPOINT.
                GameHarness.Hold(g, Keys.Back, 2);
                Assert.False(InState(g, PlayerStates.BACKCHECKPOINT));

                HoldUntil(g, Keys.Left, () => InState(g, PlayerStates.BACKCHECKPOINT));
                Assert.True(GameHarness.RunUntil(g, () => InState(g, PlayerStates.IDLE), 120));
                // The respawn is at the spawn X of 0. A second run into the trigger kills again,
                // which shows the trigger still fires after a respawn.
                Assert.Equal(0, X(g), 0);
                HoldUntil(g, Keys.Left, () => InState(g, PlayerStates.BACKCHECKPOINT));
                Assert.Equal(2, Deaths(g));
            }
        }

        /// <summary>
        /// Running off the right of level 5 returns the player to the checkpoint without adding a
        /// death.
        /// </summary>
        [Fact]
        public void FallingOutOfTheLevel_SendsThePlayerBackToTheCheckpoint_WithoutADeath()
        {
            using (DrateLin.Game g = GameHarness.Start(5))
            {
                HoldUntil(g, Keys.Right, () => InState(g, PlayerStates.INTUBE));
                JumpToward(g, Keys.Right);
                // X 2100 is past the level's right edge. Within 300 frames the player is back in
                // the tube at 400 with the death count still 0.
                HoldUntil(g, Keys.Right, () => X(g) > 2100);
                Assert.True(GameHarness.RunUntil(g, () => InState(g, PlayerStates.INTUBE), 300));
                Assert.Equal(400, X(g), 0);
                Assert.Equal(0, Deaths(g));
            }
        }

        /// <summary>
        /// Crossing the wing and pollen three times still leaves each counter at its maximum of 1.
        /// </summary>
        [Fact]
        public void WingAndPollen_CountOnceEach()
        {
            using (DrateLin.Game g = GameHarness.Start(6))
            {
                DrateLin.Engine.CurrentLevelContext level = g.GameContext.CurrentLevelContext;
                Assert.Equal(1, level.m_currentLevelWingsMax);
                Assert.Equal(1, level.m_currentLevelPollenMax);
                // Right past 400, left below 100 and right past 400 again crosses both pick-ups
                // three times. The 120 idle frames give a late second count time to appear.
                HoldUntil(g, Keys.Right, () => X(g) > 400);
                HoldUntil(g, Keys.Left, () => X(g) < 100);
                HoldUntil(g, Keys.Right, () => X(g) > 400);
                GameHarness.Frames(g, 120);
                Assert.Equal(1, level.m_currentLevelWings);
                Assert.Equal(1, level.m_currentLevelPollen);
            }
        }

        /// <summary>
        /// Singing in DAY does nothing to the slot; in NIGHT it fills it; back in DAY, holding X
        /// empties it and returns the wing.
        /// </summary>
        [Fact]
        public void Slot_FillsOnlyInTheSubtilView_AndEmptiesBackIntoAWingInTheClassicOne()
        {
            using (DrateLin.Game g = GameHarness.Start(6))
            {
                DrateLin.Engine.CurrentLevelContext level = g.GameContext.CurrentLevelContext;
                B2BulleSlot slot = (B2BulleSlot)g.LevelContainer.getObjectByName("Slot").po;
                HoldUntil(g, Keys.Right, () => X(g) > 690);
                Assert.True(GameHarness.RunUntil(g, () => level.m_currentLevelWings == 1, 120));
                // Two seconds of singing in the classic view leave the slot empty and the wing
                // unspent.
                GameHarness.Hold(g, Keys.X, 120);
                Assert.False(slot.isFull);
                Assert.Equal(1, level.m_currentLevelWings);

                GameHarness.Hold(g, Keys.Tab, 2);
                GameHarness.Hold(g, Keys.X, 120);
                Assert.True(slot.isFull);
                // Tab back to DAY; holding X there empties the slot, and the wing count returns to
                // 1.
                GameHarness.Hold(g, Keys.Tab, 2);
                GameHarness.Press(g, Keys.X);
                Assert.True(GameHarness.RunUntil(g, () => !slot.isFull, 120));
                GameHarness.Release(g, Keys.X);
                Assert.True(GameHarness.RunUntil(g, () => level.m_currentLevelWings == 1, 120));
            }
        }

        /// <summary>
        /// Flyn is stopped by the block at -550, while Ywok's ball, entered through the air
        /// checkpoint's left exit, breaks it.
        /// </summary>
        [Fact]
        public void Breakable_HoldsFlyn_AndBreaksUnderYwoksBall()
        {
            using (DrateLin.Game g = GameHarness.Start(6))
            {
                HoldUntil(g, Keys.Left, () => X(g) < -200);
                // Another second of walking left still leaves Flyn short of -450, so the block
                // holds him, and it is still in the level.
                GameHarness.Hold(g, Keys.Left, 60);
                Assert.True(X(g) > -450);
                Assert.NotNull(g.LevelContainer.getObjectByName("Breakable"));

                // Going back right to -100 gives JumpIntoTheAirCheckpoint room to run left before
                // its jump.
                HoldUntil(g, Keys.Right, () => X(g) > -100);
                JumpIntoTheAirCheckpoint(g);
                // X is already down when the left exit makes Ywok, so Ywok starts curled (KIRBY)
                // and the ball breaks the block. The block is gone once lookup by name returns
                // null.
                GameHarness.Press(g, Keys.X);
                JumpToward(g, Keys.Left);
                Assert.IsType<Ywok>(Hero(g));
                Assert.True(GameHarness.RunUntil(g, () => g.LevelContainer.getObjectByName("Breakable") == null, 120));
                Assert.True(InState(g, PlayerStates.KIRBY));
                GameHarness.Release(g, Keys.X);
            }
        }

        /// <summary>
        /// The up exit of the air checkpoint gives Nyls, who walks past -720 and lands before
        /// dashing at the block.
        /// </summary>
        [Fact]
        public void Breakable_BreaksUnderNylsDash()
        {
            using (DrateLin.Game g = GameHarness.Start(6))
            {
                JumpIntoTheAirCheckpoint(g);
                JumpToward(g, Keys.Up);
                Assert.IsType<Nyls>(Hero(g));
                HoldUntil(g, Keys.Left, () => X(g) < -720);
                Assert.True(GameHarness.RunUntil(g, () => Hero(g).isOnGround(), 60));
                // A six-frame jump puts Nyls in the air before the hover starts.
                GameHarness.Hold(g, Keys.Space, 6);
                // Aimed from the keys (mouse targeting off): the hover aims up, Right turns it right.
                g.ControlerManager.m_targetWithMouse = false;
                GameHarness.Press(g, Keys.X);
                GameHarness.Hold(g, Keys.Right, 16);
                GameHarness.Release(g, Keys.X);
                // Releasing X turns the hover into a dash (Pulse) within 5 frames, and the block
                // is gone within 30.
                Assert.True(GameHarness.RunUntil(g, () => InState(g, PlayerStates.Pulse), 5));
                Assert.True(GameHarness.RunUntil(g, () => g.LevelContainer.getObjectByName("Breakable") == null, 30));
            }
        }

        [Fact]
        public void Cache_StaysWhenThePlayerPasses_FadesWhileMarked_AndComesBack()
        {
            using (DrateLin.Game g = GameHarness.Start(6))
            {
                // The cache sits at 1000; it is cast to gameCacheObjet to read alpha and set
                // colliding.
                gameCacheObjet cache = (gameCacheObjet)g.LevelContainer.getObjectByName("Cache");
                // Running through the cache leaves it fully opaque: the player passing does not
                // fade it.
                HoldUntil(g, Keys.Right, () => X(g) > 1000);
                Assert.Equal(1f, cache.alpha);

                // A button or Graby marks the cache it shows through, every frame.
                Assert.True(GameHarness.RunUntil(g, () => { cache.colliding = true; return cache.alpha == 0; }, 40));
                // Once the predicate stops setting colliding, alpha climbs back to 1 within 40
                // frames.
                Assert.True(GameHarness.RunUntil(g, () => cache.alpha == 1, 40));
            }
        }
    }
}
