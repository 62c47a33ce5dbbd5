using System.Collections.Generic;
using System.Reflection;
using Box2D.net;
using DrateLin.Actor.Enemies.Boss;
using DrateLin.Actor.Enemies.Projectile;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SlimDX.DirectInput;
using ToMapEditor.Selectable;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joints hold their bodies (a moving platform, Tricoton's slot on its boomerang),
    /// both kinds of pad play, and the player's stats reach the store client. Level 25: a floor
    /// whose top is at y 100 and, under the spawn, a 200 x 40 platform "lift" (centre 300, 70) on
    /// the prismatic motor joint "liftJoint" (200 px upwards, motor 0.5).
    /// </summary>
    public class JointPadStatTests
    {
        private const int MovingPlatformLevel = 25;
        /// <summary>The shipped level of the Tricoton fight.</summary>
        private const int TricotonLevel = 8;

        private static void Tap(DrateLin.Game game, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                GameHarness.Hold(game, key, 1);
                GameHarness.Frames(game, 1);
            }
        }

        /// <summary>Level 2 (a floor under the spawn) with the player settled; D4 hands over to Nyls.</summary>
        private static DrateLin.Game Play(Keys character)
        {
            DrateLin.Game game = GameHarness.Start(2);
            GameHarness.Frames(game, 30);
            if (character != Keys.D1)
            {
                Tap(game, Keys.OemTilde, Keys.P, Keys.L, Keys.A, Keys.Y, Keys.E, Keys.R, Keys.Space, character, Keys.Enter, Keys.OemTilde);
                GameHarness.Frames(game, 10);
            }
            return game;
        }

        [Fact]
        public void AMovingPlatformSlidesBetweenItsLimitsCarryingThePlayer()
        {
            using (DrateLin.Game game = GameHarness.Start(MovingPlatformLevel))
            {
                B2GameObject lift = (B2GameObject)game.LevelContainer.getObjectByName("lift");
                Player player = game.LevelContainer.m_Player;
                Assert.IsType<PrismaticJoint>(game.LevelContainer.getJointByName("liftJoint"));
                // The player lands on it; its motor lifts them both to its upper limit, where it stays.
                GameHarness.Frames(game, 200);
                Assert.Equal(3f, lift.m_body.Position.X);
                Assert.Equal(-1.3f, lift.m_body.Position.Y, 5);
                Assert.True(player.isOnGround());
                Assert.Equal(new Vector2(300.5f, -169.5f), player.GetCenterPosition());
                // Sent the other way (ScriptSetJointSpeed), it takes him down to its lower limit.
                game.ScriptManager.RunOnly(game.LevelContainer.getScript("SetJointSpeed"), new[] { "SetJointSpeed", "liftJoint", "-150" });
                GameHarness.Frames(game, 200);
                Assert.Equal(3f, lift.m_body.Position.X);
                Assert.Equal(0.7f, lift.m_body.Position.Y, 5);
                Assert.True(player.isOnGround());
                Assert.Equal(new Vector2(300.5f, 30.5f), player.GetCenterPosition());
            }
        }

        /// <summary>Runs frames while the boomerang lasts, its slot at the offset from it (up to float rounding).</summary>
        private static void RunWithTheSlotAt(DrateLin.Game game, cubeBoomerang cube, Vector2 offset, int frames)
        {
            for (int frame = 0; frame < frames && cube.m_body != null; frame++)
            {
                Assert.Equal(offset.X, cube.m_slot.m_body.Position.X - cube.m_body.Position.X, 5);
                Assert.Equal(offset.Y, cube.m_slot.m_body.Position.Y - cube.m_body.Position.Y, 5);
                game.RunOneFrame();
            }
        }

        [Fact]
        public void TricotonsSlotStaysOnItsBoomerangAndAWingSungIntoItCostsTheBossALife()
        {
            using (DrateLin.Game game = GameHarness.Start(TricotonLevel))
            {
                BossTricoton boss = (BossTricoton)game.LevelContainer.getObjectByName("boss");
                // With a wing to give, the boss counter-attacks: a boomerang falls with a slot joined to it.
                game.GameContext.CurrentLevelContext.m_currentLevelWings = 1;
                boss.ChangePhase = true;
                GameHarness.Frames(game, 3);
                cubeBoomerang cube = boss.m_ActiveBoomerangList[0];
                Vector2 offset = cube.m_slot.m_body.Position - cube.m_body.Position;
                if (game.GameContext.vision != Vision_Layer.NIGHT)
                {
                    GameHarness.Hold(game, Keys.Tab, 2);
                }
                // It lands by Flyn, who sings (X) the wing into the slot; full, the slot lifts it into the boss.
                RunWithTheSlotAt(game, cube, offset, 60);
                Assert.Equal(new Vector2(101, 55), cube.GetCenterPosition());
                GameHarness.Press(game, Keys.X);
                RunWithTheSlotAt(game, cube, offset, 300);
                Assert.Null(cube.m_body);
                GameHarness.Release(game, Keys.X);
                Assert.True(cube.m_slot.isFull);
                Assert.Equal(0, game.GameContext.CurrentLevelContext.m_currentLevelWings);
                Assert.Equal(2, boss.m_life);
            }
        }

        /// <summary>Walks right 20 frames, then jumps for 15, with the keyboard.</summary>
        private static Vector2 WalkAndJumpWithTheKeyboard()
        {
            using (DrateLin.Game game = Play(Keys.D1))
            {
                GameHarness.Hold(game, Keys.Right, 20);
                GameHarness.Hold(game, Keys.Space, 15);
                GameHarness.Frames(game, 1);
                Assert.Equal(1, game.LevelContainer.m_Player.m_jumpCount);
                return game.LevelContainer.m_Player.GetCenterPosition();
            }
        }

        [Fact]
        public void AnXboxPadWalksAndJumpsThePlayerAsTheKeyboardDoes()
        {
            Vector2 keyboard = WalkAndJumpWithTheKeyboard();
            Assert.True(keyboard.X > 100 && keyboard.Y < 0);
            GamePad.Attach(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
            try
            {
                using (DrateLin.Game game = Play(Keys.D1))
                {
                    // Left stick right, then A.
                    GamePad.Attach(new GamePadState(Vector2.UnitX, Vector2.Zero, 0, 0));
                    GameHarness.Frames(game, 20);
                    GamePad.Attach(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
                    GameHarness.Frames(game, 15);
                    GamePad.Attach(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
                    GameHarness.Frames(game, 1);
                    Assert.Equal(1, game.LevelContainer.m_Player.m_jumpCount);
                    Assert.Equal(keyboard, game.LevelContainer.m_Player.GetCenterPosition());
                }
            }
            finally
            {
                GamePad.Attach(new GamePadState());
            }
        }

        [Fact]
        public void ADirectInputPadWalksAndJumpsThePlayerAsTheKeyboardDoes()
        {
            Vector2 keyboard = WalkAndJumpWithTheKeyboard();
            DirectInput.Attach(new JoystickState(32767, 32767, new bool[12]));
            try
            {
                using (DrateLin.Game game = Play(Keys.D1))
                {
                    // X axis right, then the first button (A).
                    DirectInput.Attach(new JoystickState(65535, 32767, new bool[12]));
                    GameHarness.Frames(game, 20);
                    bool[] buttons = new bool[12];
                    buttons[0] = true;
                    DirectInput.Attach(new JoystickState(32767, 32767, buttons));
                    GameHarness.Frames(game, 15);
                    DirectInput.Attach(new JoystickState(32767, 32767, new bool[12]));
                    GameHarness.Frames(game, 1);
                    Assert.Equal(1, game.LevelContainer.m_Player.m_jumpCount);
                    Assert.Equal(keyboard, game.LevelContainer.m_Player.GetCenterPosition());
                }
            }
            finally
            {
                DirectInput.Attach(null);
            }
        }

        [Fact]
        public void EachDashAddsToTheDashCountTheStoreClientHolds()
        {
            using (DrateLin.Game game = Play(Keys.D4))
            {
                Assert.IsType<Nyls>(game.LevelContainer.m_Player);
                // The stats the store client holds.
                Dictionary<string, float> stats = (Dictionary<string, float>)typeof(SteamNet.SteamWrapper)
                    .GetField("m_stats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.m_SteamWrapper);
                Assert.False(stats.ContainsKey("dashCount"));
                for (int dash = 1; dash <= 2; dash++)
                {
                    // X held hovers; let go, Nyls dashes.
                    GameHarness.Hold(game, Keys.X, 2);
                    GameHarness.Frames(game, 3);
                    Assert.Equal(dash, stats["dashCount"]);
                }
            }
        }
    }
}
