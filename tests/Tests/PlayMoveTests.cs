/*
 * Plays levels 2 and 3 from the keyboard and checks walking and jumping, each character's own
 * move, drafts, the vision switch and ropes. Play starts a level, lets the player settle and, for
 * any character key but D1, types the debug console command that swaps the hero. Until polls a
 * predicate on the current hero each frame, and WalkUntil holds an arrow while it polls. Body
 * positions are multiplied by 100 to compare in the same pixel units as the level layout (0.4 m =
 * 40 px). Centre positions are compared as they are.
 */
using System;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// Playing from the keyboard: walking and jumping, each character's own move, drafts,
    /// the vision switch and ropes. Level 2: a floor whose top is at y 100 under the spawn (0, 0)
    /// and a wall from x 300. Level 3: the spawn over a rope (x -300..360, top at y 92.5), a
    /// ground seen only in the classic view right of it (x 300..1000, top at y 93), a floor at
    /// y 400 and, left, a draft from (-700, 375) through (-900, 0) to (-1300, -200).
    /// </summary>
    public class PlayMoveTests
    {
        /// <summary>
        /// Always re-read, so a hero swapped by the console command is the one the tests see.
        /// </summary>
        private static Player Hero(DrateLin.Game game)
        {
            return game.LevelContainer.m_Player;
        }

        private static void Tap(DrateLin.Game game, params Keys[] keys)
        {
            // Each key is held one frame and followed by one released frame. Consecutive keys,
            // including repeats, then arrive as separate presses for the console and the game.
            foreach (Keys key in keys)
            {
                GameHarness.Hold(game, key, 1);
                GameHarness.Frames(game, 1);
            }
        }

        /// <summary>Starts the level and lets the spawned player settle.</summary>
        private static DrateLin.Game Play(int levelId, Keys character = Keys.D1)
        {
            DrateLin.Game game = GameHarness.Start(levelId);
            GameHarness.Frames(game, 30);
            // D1 keeps the spawned Flyn. D2, D3 and D4 give Lyft, Ywok and Nyls, as the tests'
            // type checks show.
            if (character != Keys.D1)
            {
                // The debug console's "player <id>" command (LevelContainer.switchCaretaker).
                Tap(game, Keys.OemTilde, Keys.P, Keys.L, Keys.A, Keys.Y, Keys.E, Keys.R, Keys.Space, character, Keys.Enter, Keys.OemTilde);
                // Ten frames let the console close and the new character settle before the test
                // starts.
                GameHarness.Frames(game, 10);
            }
            return game;
        }

        private static bool Until(DrateLin.Game game, Func<Player, bool> condition, int maxFrames = 300)
        {
            // 300 frames by default. The predicate gets the hero current at each poll, not the one
            // at the start.
            return GameHarness.RunUntil(game, () => condition(Hero(game)), maxFrames);
        }

        private static void WalkUntil(DrateLin.Game game, Keys arrow, Func<Player, bool> condition)
        {
            GameHarness.Press(game, arrow);
            Assert.True(Until(game, condition));
            GameHarness.Release(game, arrow);
        }

        [Fact]
        public void FlynWalksJumpsDoubleJumpsAndLands()
        {
            using (DrateLin.Game game = Play(2))
            {
                // Flyn starts with two jumps. m_jumpCount counts jumps left: 2, then 1 after the
                // first, 0 after the second, and 2 again after landing.
                Player flyn = Hero(game);
                Assert.True(flyn.isOnGround());
                float ground = flyn.GetCenterPosition().Y;
                // Twenty frames of Right move him past X 100 with his Y unchanged (flat floor).
                GameHarness.Hold(game, Keys.Right, 20);
                Assert.True(flyn.GetCenterPosition().X > 100);
                Assert.Equal(ground, flyn.GetCenterPosition().Y, 0);

                // A jump held rises higher than a tap (released early, it is cut short).
                GameHarness.Hold(game, Keys.Space, 15);
                GameHarness.Frames(game, 1);
                Assert.Equal(1, flyn.m_jumpCount);
                float firstJump = flyn.GetCenterPosition().Y;
                Assert.True(firstJump < ground - 50);
                // The second jump, in the air, takes him at least another 50 px higher and uses
                // the last jump.
                GameHarness.Hold(game, Keys.Space, 15);
                Assert.Equal(0, flyn.m_jumpCount);
                Assert.True(flyn.GetCenterPosition().Y < firstJump - 50);

                Assert.True(Until(game, p => p.isOnGround()));
                // Five frames after touching ground the jumps are restored to 2 and he is back at
                // the floor height.
                GameHarness.Frames(game, 5);
                Assert.Equal(2, flyn.m_jumpCount);
                Assert.Equal(ground, flyn.GetCenterPosition().Y, 0);
            }
        }

        [Fact]
        public void GlideSlowsTheFallWhileHeld()
        {
            using (DrateLin.Game game = Play(2))
            {
                Player flyn = Hero(game);
                GameHarness.Hold(game, Keys.Space, 20);
                // The glide is only tried once the jump turns into a fall (positive Y speed is
                // downward).
                Assert.True(Until(game, p => p.speed.Y > 0));
                GameHarness.Press(game, Keys.LeftShift);
                GameHarness.Frames(game, 2);
                Assert.Equal(PlayerStates.GLIDE, flyn.po.m_State);
                float y = flyn.GetCenterPosition().Y;
                GameHarness.Frames(game, 30);
                // Half a second at about 0.4 m/s (0.4 m = 40 px), where a free fall drops over 100 px.
                Assert.InRange(flyn.GetCenterPosition().Y - y, 1, 35);
                GameHarness.Release(game, Keys.LeftShift);
                // Ten frames after Shift is released the glide has ended and the fall is faster
                // than 1 again.
                GameHarness.Frames(game, 10);
                Assert.NotEqual(PlayerStates.GLIDE, flyn.po.m_State);
                Assert.True(flyn.speed.Y > 1);
            }
        }

        [Fact]
        public void FlynSingsWhileSpecialIsHeld()
        {
            using (DrateLin.Game game = Play(2))
            {
                Flyn flyn = (Flyn)Hero(game);
                // X held for 30 frames starts Flyn's song. Its particle system is named
                // "flyn_chant…" and singTime has reached at least 400.
                GameHarness.Press(game, Keys.X);
                GameHarness.Frames(game, 30);
                Assert.NotNull(flyn.m_SpecialParticules);
                Assert.StartsWith("flyn_chant", flyn.m_SpecialParticules.m_system.name);
                Assert.True(flyn.singTime >= 400);
                GameHarness.Release(game, Keys.X);
                // Two frames after release the song's particles are cleared to null.
                GameHarness.Frames(game, 2);
                Assert.Null(flyn.m_SpecialParticules);
            }
        }

        [Fact]
        public void FlynCallsOnTheGroundAndStandsStillMeanwhile()
        {
            using (DrateLin.Game game = Play(2))
            {
                Player flyn = Hero(game);
                float x = flyn.GetCenterPosition().X;
                // One tap of C starts the call animation, which pins Flyn: 20 frames of Right
                // leave his X unchanged.
                Tap(game, Keys.C);
                Assert.Equal("classic_call", flyn.m_apm.GetCurrentAnimationName());
                GameHarness.Hold(game, Keys.Right, 20);
                Assert.Equal(x, flyn.GetCenterPosition().X, 0);
            }
        }

        [Fact]
        public void LyftSticksToTheWallAndClimbsIt()
        {
            using (DrateLin.Game game = Play(2, Keys.D2))
            {
                Player lyft = Hero(game);
                Assert.IsType<Lyft>(lyft);
                // X goes down before the walk, so Lyft grabs the wall at 300 as soon as his body
                // passes 279 px.
                GameHarness.Press(game, Keys.X);
                WalkUntil(game, Keys.Right, p => p.m_body.Position.X * 100 > 279);
                Assert.Equal(PlayerStates.Hooked, lyft.po.m_State);
                float y = lyft.m_body.Position.Y * 100;
                // A second of Up while Hooked climbs more than 50 px with the stick-walk
                // animation, staying between 270 and 280 px in X against the wall.
                GameHarness.Hold(game, Keys.Up, 60);
                Assert.Equal(PlayerStates.Hooked, lyft.po.m_State);
                Assert.Equal("classic_stick_walk", lyft.m_apm.GetCurrentAnimationName());
                Assert.True(lyft.m_body.Position.Y * 100 < y - 50);
                Assert.InRange(lyft.m_body.Position.X * 100, 270, 280);

                // Letting go of X drops Lyft off the wall to the ground.
                GameHarness.Release(game, Keys.X);
                Assert.True(Until(game, p => p.isOnGround()));
                Assert.NotEqual(PlayerStates.Hooked, lyft.po.m_State);
            }
        }

        [Fact]
        public void NylsHoversAndDashesUpToThreeTimes()
        {
            using (DrateLin.Game game = Play(2, Keys.D4))
            {
                Nyls nyls = Assert.IsType<Nyls>(Hero(game));
                // Room for the dashes, aimed from the keys (mouse targeting off): up.
                WalkUntil(game, Keys.Left, p => p.GetCenterPosition().X < -600);
                game.ControlerManager.m_targetWithMouse = false;
                for (int dash = 1; dash <= 3; dash++)
                {
                    GameHarness.Press(game, Keys.X);
                    GameHarness.Frames(game, 2);
                    Assert.Equal(PlayerStates.MagicSlide, nyls.po.m_State);
                    Vector2 hover = nyls.m_body.Position * 100;
                    GameHarness.Frames(game, 20);
                    Assert.Equal(hover, nyls.m_body.Position * 100);
                    GameHarness.Release(game, Keys.X);
                    GameHarness.Frames(game, 3);
                    Assert.Equal(PlayerStates.Pulse, nyls.po.m_State);
                    Assert.Equal(3 - dash, nyls.m_specialjumpCount);
                    GameHarness.Frames(game, 5);
                    Assert.True((nyls.m_body.Position * 100 - hover).Length() > 30);
                }
                // With no charges left, X no longer starts a hover.
                GameHarness.Press(game, Keys.X);
                GameHarness.Frames(game, 2);
                Assert.NotEqual(PlayerStates.MagicSlide, nyls.po.m_State);
                GameHarness.Release(game, Keys.X);
                Assert.True(Until(game, p => p.isOnGround()));
                // Landing restores all three charges.
                GameHarness.Frames(game, 2);
                Assert.Equal(3, nyls.m_specialjumpCount);
            }
        }

        [Fact]
        public void YwokCurlsIntoABouncingBall()
        {
            using (DrateLin.Game game = Play(2, Keys.D3))
            {
                Player ywok = Assert.IsType<Ywok>(Hero(game));
                float ground = ywok.m_body.Position.Y * 100;
                // X held keeps Ywok curled (KIRBY) for 210 frames.
                GameHarness.Press(game, Keys.X);
                int bounces = 0;
                for (int i = 0; i < 210; i++)
                {
                    float before = ywok.speed.Y;
                    GameHarness.Frames(game, 1);
                    // A bounce is counted when the vertical speed goes from resting or falling (≥
                    // 0) to rising (< 0). The ball never sinks more than 0.5 px below the starting
                    // ground.
                    if (before >= 0 && ywok.speed.Y < 0)
                        bounces++;
                    Assert.Equal(PlayerStates.KIRBY, ywok.po.m_State);
                    Assert.True(ywok.m_body.Position.Y * 100 <= ground + 0.5f);
                }
                Assert.True(bounces >= 3);
                // The ball is invulnerable while curled. After release Ywok lands back on the
                // starting height (one decimal) and is vulnerable again.
                Assert.False(ywok.m_vulnerable);
                GameHarness.Release(game, Keys.X);
                Assert.True(Until(game, p => p.isOnGround()));
                GameHarness.Frames(game, 10);
                Assert.Equal(ground, ywok.m_body.Position.Y * 100, 1);
                Assert.True(ywok.m_vulnerable);
            }
        }

        [Fact]
        public void DraftCarriesThePlayerAlongItsCurve()
        {
            using (DrateLin.Game game = Play(3))
            {
                // Walking left from the spawn reaches the draft's start near (-700, 375).
                WalkUntil(game, Keys.Left, p => p.po.m_State == PlayerStates.DRAFT);
                float nearMiddle = float.MaxValue;
                // The closest approach to the draft's middle point (-900, 0) is tracked on every
                // frame until the draft lets go.
                Assert.True(Until(game, p =>
                {
                    nearMiddle = Math.Min(nearMiddle, (p.GetCenterPosition() - new Vector2(-900, 0)).Length());
                    return p.po.m_State != PlayerStates.DRAFT;
                }));
                // Passing within 20 px of the middle and ending left of -1100 and above -100 shows
                // the player was carried along the curve toward its end at (-1300, -200).
                Assert.True(nearMiddle < 20);
                Assert.True(Hero(game).GetCenterPosition().X < -1100);
                Assert.True(Hero(game).GetCenterPosition().Y < -100);
            }
        }

        [Fact]
        public void VisionSwitchTakesAwayTheGroundOfTheOtherView()
        {
            using (DrateLin.Game game = Play(3))
            {
                Assert.Equal(Vision_Layer.DAY, game.GameContext.vision);
                // Right of X 400 the player stands on the classic-only ground (top at 93), so his
                // centre sits between 60 and 80.
                WalkUntil(game, Keys.Right, p => p.GetCenterPosition().X > 400);
                GameHarness.Frames(game, 20);
                Assert.True(Hero(game).isOnGround());
                Assert.InRange(Hero(game).GetCenterPosition().Y, 60, 80);

                // In the subtil (NIGHT) view that ground is gone. The animations switch to
                // "subtil_" names, and the player falls to the floor at 400 (centre below 350).
                Tap(game, Keys.Tab);
                Assert.Equal(Vision_Layer.NIGHT, game.GameContext.vision);
                Assert.StartsWith("subtil_", Hero(game).m_apm.GetCurrentAnimationName());
                Assert.True(Until(game, p => p.GetCenterPosition().Y > 350 && p.isOnGround()));

                Tap(game, Keys.Tab);
                Assert.Equal(Vision_Layer.DAY, game.GameContext.vision);
                Assert.StartsWith("classic_", Hero(game).m_apm.GetCurrentAnimationName());
            }
        }

        [Fact]
        public void RopeIsHungFromAndClimbedBackOnto()
        {
            using (DrateLin.Game game = Play(3))
            {
                Player flyn = Hero(game);
                // The spawn is on the rope, so m_onRope is already set.
                Assert.True(flyn.m_onRope);
                // A tap of Down starts TOHANG, which turns into CLIMB with the body under the rope
                // top (below 97.5 px, where the top is at 92.5).
                Tap(game, Keys.Down);
                Assert.Equal(PlayerStates.TOHANG, flyn.po.m_State);
                Assert.True(Until(game, p => p.po.m_State == PlayerStates.CLIMB));
                Assert.True(flyn.m_body.Position.Y * 100 > 97.5f);
                float x = flyn.GetCenterPosition().X;
                // Twenty frames of Left creep along under the rope with the creeper-walk
                // animation. The hero stays in CLIMB at 117–119 px and moves more than 30 px left.
                GameHarness.Press(game, Keys.Left);
                GameHarness.Frames(game, 20);
                Assert.Equal("classic_creeper_walk", flyn.m_apm.GetCurrentAnimationName());
                GameHarness.Release(game, Keys.Left);
                Assert.Equal(PlayerStates.CLIMB, flyn.po.m_State);
                Assert.InRange(flyn.m_body.Position.Y * 100, 117, 119);
                Assert.True(flyn.GetCenterPosition().X < x - 30);

                // Two frames of Up start BACKFROMHANG, which ends in IDLE or STAND. Twenty frames
                // later the player stands on the rope again, above 92.5 px.
                GameHarness.Hold(game, Keys.Up, 2);
                Assert.Equal(PlayerStates.BACKFROMHANG, flyn.po.m_State);
                Assert.True(Until(game, p => p.po.m_State == PlayerStates.IDLE || p.po.m_State == PlayerStates.STAND));
                GameHarness.Frames(game, 20);
                Assert.True(flyn.isOnGround());
                Assert.True(flyn.m_body.Position.Y * 100 < 92.5f);
            }
        }

        // Rules the moves rest on.

        [Fact]
        public void WallGivesNoJumpBackTheGroundDoes()
        {
            // Touching a wall does not restore jumps; only landing does.
            using (DrateLin.Game game = Play(2))
            {
                Player flyn = Hero(game);
                // Right held through a double jump (two 15-frame holds one frame apart) brings
                // Flyn to the wall at 279 px while falling.
                GameHarness.Press(game, Keys.Right);
                GameHarness.Hold(game, Keys.Space, 15);
                GameHarness.Frames(game, 1);
                GameHarness.Hold(game, Keys.Space, 15);
                Assert.True(Until(game, p => p.m_body.Position.X * 100 > 279 && p.speed.Y > 0));
                Assert.False(flyn.isOnGround());
                GameHarness.Frames(game, 5);
                Assert.Equal(0, flyn.m_jumpCount);
                // With no jumps left, five frames of Space at the wall do not lift him: he is
                // still falling.
                GameHarness.Hold(game, Keys.Space, 5);
                Assert.True(flyn.speed.Y > 0);
                GameHarness.Release(game, Keys.Right);
                // Once Right is released he lands and gets both jumps back.
                Assert.True(Until(game, p => p.m_jumpCount == 2));
                Assert.True(flyn.isOnGround());
            }
        }

        [Fact]
        public void GlideStartsOnlyOnceFalling()
        {
            using (DrateLin.Game game = Play(2))
            {
                Player flyn = Hero(game);
                // Shift held on the ground does not glide.
                GameHarness.Press(game, Keys.LeftShift);
                GameHarness.Frames(game, 10);
                Assert.NotEqual(PlayerStates.GLIDE, flyn.po.m_State);
                // Shift still held: a rising jump does not glide either. The glide starts only
                // once the vertical speed is zero or downward.
                GameHarness.Hold(game, Keys.Space, 10);
                Assert.True(flyn.speed.Y < 0);
                Assert.NotEqual(PlayerStates.GLIDE, flyn.po.m_State);
                Assert.True(Until(game, p => p.po.m_State == PlayerStates.GLIDE));
                Assert.True(flyn.speed.Y >= 0);
                // Landing ends the glide and restores both jumps.
                Assert.True(Until(game, p => p.isOnGround()));
                GameHarness.Frames(game, 2);
                Assert.NotEqual(PlayerStates.GLIDE, flyn.po.m_State);
                Assert.Equal(2, flyn.m_jumpCount);
            }
        }

        /// <summary>
        /// Hanging needs open space under the rope, and which ground exists there depends on the
        /// view.
        /// </summary>
        [Fact]
        public void HangingNeedsRoomBelowWhichTheViewDecides()
        {
            using (DrateLin.Game game = Play(3))
            {
                // At the rope's right end the classic-only ground lies under the hanging place.
                WalkUntil(game, Keys.Right, p => p.m_body.Position.X * 100 > 282);
                GameHarness.Frames(game, 5);
                Player flyn = Hero(game);
                // Between 282 and 340 px the classic-only ground (from x 300) is under the hanging
                // place, so Down does not start a hang in DAY.
                Assert.InRange(flyn.m_body.Position.X * 100, 282, 340);
                Tap(game, Keys.Down);
                Assert.NotEqual(PlayerStates.TOHANG, flyn.po.m_State);
                // After Tab to NIGHT that ground is gone. The player is still on the rope, and
                // Down now starts TOHANG.
                Tap(game, Keys.Tab);
                GameHarness.Frames(game, 2);
                Assert.True(flyn.m_onRope);
                Tap(game, Keys.Down);
                Assert.Equal(PlayerStates.TOHANG, flyn.po.m_State);
            }
        }

        [Fact]
        public void FlynCannotSwitchViewWhileSinging()
        {
            using (DrateLin.Game game = Play(2))
            {
                // While X is held (singing), Tab leaves the view in DAY; after release Tab
                // switches it to NIGHT.
                GameHarness.Press(game, Keys.X);
                Tap(game, Keys.Tab);
                Assert.Equal(Vision_Layer.DAY, game.GameContext.vision);
                GameHarness.Release(game, Keys.X);
                Tap(game, Keys.Tab);
                Assert.Equal(Vision_Layer.NIGHT, game.GameContext.vision);
            }
        }

        [Fact]
        public void NylsRidesADraftWithSpecialHeld()
        {
            using (DrateLin.Game game = Play(3, Keys.D4))
            {
                WalkUntil(game, Keys.Left, p => p.po.m_State == PlayerStates.DRAFT);
                // For Nyls, X held in a draft does not start the hover. He stays in DRAFT after 20
                // frames and is carried past -1100 like any other character.
                GameHarness.Press(game, Keys.X);
                GameHarness.Frames(game, 20);
                Assert.Equal(PlayerStates.DRAFT, Hero(game).po.m_State);
                Assert.True(Until(game, p => p.po.m_State != PlayerStates.DRAFT));
                Assert.True(Hero(game).GetCenterPosition().X < -1100);
                GameHarness.Release(game, Keys.X);
            }
        }
    }
}
