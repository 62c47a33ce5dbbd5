/*
 * Checks two pieces without a running game: a GameCamera stepped at a fixed 1/60 s until it
 * settles on its target, and a ControlerManager reading key events raised on a plain Form that the
 * XNA keyboard is attached to. The camera test also covers clamping at the level's bounds; the
 * input test follows the pressed, held and released flags of jump and glide across successive
 * Update calls.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DrateLin;
using DrateLin.Controller;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using Xunit;
using XnaKeyboard = Microsoft.Xna.Framework.Input.Keyboard;

namespace Tests
{
    public class GameRenderTests
    {
        private static void Run(GameCamera camera, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                camera.Update(1f / 60f);
            }
        }

        [Fact]
        public void CameraFollowsItsTargetWithinTheLevelBounds()
        {
            GameCamera camera = new GameCamera(null, new GameConfig(), 1f);
            camera.m_boundinglevel = new Rectangle(0, 0, 4000, 2000);

            camera.SetViewportPosition(new Vector2(2000, 1000));
            Run(camera, 120);
            // After 120 steps the camera sits on the target: x stays 2000, and Position's Y is the
            // target's y negated (1000 gives -1000).
            Assert.Equal(2000, camera.Position.X, 1);
            Assert.Equal(-1000, camera.Position.Y, 1);

            // Near the level's corner the view stops at the bounds.
            camera.SetViewportPosition(new Vector2(10, 1990));
            Run(camera, 120);
            // Near the corner the centre stops 640 from the left edge and 360 from the bottom edge
            // (2000 - 1640), however close the target is.
            Assert.Equal(640, camera.Position.X, 1);
            Assert.Equal(-1640, camera.Position.Y, 1);
        }

        private static void Key(Form window, string handler, Keys key)
        {
            // Calls Control's protected handler by reflection, raising the event without a real
            // key press.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void KeyboardJumpIsPressedOnTheFrameItGoesDownAndGlidesOnlyFromOneGroup()
        {
            using (Form window = new Form())
            {
                XnaKeyboard.AttachTo(window);
                GameContext context = new GameContext(new GameConfig(), 1f);
                context.focused = true;
                ControlerManager controls = new ControlerManager(context);
                controls.intialize();
                // With jump set to glide, the first Space press also reports GlidePressed.
                controls.setJumpForGlide(true);
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

                Key(window, "OnKeyDown", Keys.Space);
                controls.Update(frame);
                Assert.True(controls.JumpPressed);
                Assert.True(controls.GlidePressed);
                // A second Update with Space still down: JumpPressed lasts one frame only, while
                // JumpDown stays true.
                controls.Update(frame);
                Assert.False(controls.JumpPressed);
                Assert.True(controls.JumpDown);

                // Jump already held: pressing the glide key starts no second glide.
                Key(window, "OnKeyDown", Keys.ShiftKey);
                controls.Update(frame);
                Assert.False(controls.GlidePressed);

                Key(window, "OnKeyUp", Keys.Space);
                Key(window, "OnKeyUp", Keys.ShiftKey);
                // Both keys are let go before one Update, so both released flags hold on the same
                // frame.
                controls.Update(frame);
                Assert.True(controls.JumpReleased);
                Assert.True(controls.GlideReleased);
            }
        }
    }
}
