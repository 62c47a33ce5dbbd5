/*
 * Defines a playable character that adds a held singing action, a short call, gliding and a
 * two-step jump to the shared Player behaviour. While the special button is held, update adds the
 * elapsed milliseconds to singTime. ControlerUpdate resets singTime when that button is pressed
 * and reports it to the stats when it is released. ControlerUpdate runs the base handling first,
 * then the song, call, glide and jump branches, each gated by the current player state.
 * GetPrimitive supplies a fixed-size box set below the game position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using ToMapEditor;
using DrateLin.Controller;
using DrateLin.Engine;

namespace DrateLin.Actor.Players
{
    class Flyn : Player
    {
        /// <summary>
        /// Milliseconds the special button has been held during the current press; zeroed on press,
        /// and zeroed again after it is reported on release.
        /// </summary>
        public int singTime = 0;
        public Flyn(PhysicObject po, LevelContainer l, ControlerManager controler, GameCamera gc)
            : base(po, l, controler, gc)
        {
            // Two jumps per airborne phase; the counter starts full, so 2 means the first jump is
            // available and 1 means the second.
            m_iNbJumpMax = 2;
            m_jumpCount = m_iNbJumpMax;
            po.m_oWeight = 2.0f;
            DrawPos = gameposition;
            m_CanSwitch = true;
            po.teinte = new Color(1f, 1f, 1f, 1f);
            this.singTime = 0;
        }

        public override void update(GameTime dt)
        {
            if (this.SpecialJumpDown())
            {
                this.singTime += dt.ElapsedGameTime.Milliseconds;
            }
            base.update(dt);
        }

        public override Microsoft.Xna.Framework.Rectangle GetPrimitive()
        {
            // Fixed 33x41 box pushed 77 units below gameposition, and a further 87 when dead; e.g.
            // position (100, 200) gives (100, 277, 33, 41), or Y 364 when dead.
            Microsoft.Xna.Framework.Rectangle result =new Rectangle((int)gameposition.X,(int)gameposition.Y,33,41);
            result.Height = 41;
            result.Width = 33;
            int y = 77;
            result.Y += y;
            if (po.m_direction == Direction.Gauche)
                result.X += result.Width / 2 - result.Width / 2;
            else
                result.X += result.Width / 2 - result.Width / 2;

            if (po.m_State == PlayerStates.Mort)
            {
                result.Y += 87;
            }
            
            return result;
        }

        public override void ControlerUpdate()
        {
            Vector2 oldposition = m_body.GetWorldCenter();
            Vector2 moveDir = move();
            // While FreezeControl is positive (the short call sets it to 500), no input is handled
            // at all, not even the base handling.
            if (FreezeControl > 0)
            {
                return;
            }

            if (!po.m_canMove)
                return;

            base.ControlerUpdate();

            if (po.m_State == PlayerStates.BubbleMove || po.m_State == PlayerStates.BubbleEnd || po.m_State == PlayerStates.Ghost)
                return;
            // Pressing the special button restarts the song: the looping sound, a fresh particle
            // effect after the previous one is killed, and the timer.
            if (this.SpecialJumpPressed())
            {
                AudioEngine.PlayFx("Flyn_normal", "Flyn_speak_long");
                ParticleManager.forceKillParticle(m_SpecialParticules);

                this.playSpecialParticle();
                this.singTime = 0;
            }
            if (this.SpecialJumpReleased())
            {
                LevelLoader.modifieSteamStats("singTime", this.singTime);
                this.singTime = 0;
            }
            // On every frame the button is not held, the particle is killed, its reference cleared
            // and the sound stopped, so releasing always ends the song.
            if(!this.SpecialJumpDown())
            {
                if ( m_SpecialParticules != null)
                {
                    ParticleManager.forceKillParticle(m_SpecialParticules);
                    m_SpecialParticules = null;
                }

                AudioEngine.StopFx("Flyn_normal", "Flyn_speak_long");
            }

            if (ShortSingPressed())
            {
                // The call works only when standing on the ground in the normal state; clearing
                // speed and the accumulated force stops the character in place for the freeze.
                if (po.m_State == PlayerStates.Normal && isOnGround())
                {
                    this.playShortSing();
                    m_myMachine.playCallAnim();
                    FreezeControl = 500;
                    speed = Vector2.Zero;
                    //destroy movement
                    applyForce(-m_body._force);
                }
            }


            // Gliding starts only while airborne, not already flying, and with a positive vertical
            // speed.
            if (GlideDown() && !isOnGround() && po.m_State != PlayerStates.Flying && speed.Y > 0)
            {
                this.playShortSing();
                m_myMachine.startGlidAnim();
            }


            // These states skip jumping, but the song, call and glide branches above have already
            // run this frame.
            if (po.m_State == PlayerStates.Mort || po.m_State == PlayerStates.Spawn || po.m_State == PlayerStates.Trans)
                return;

            //Dash
            if (JumpPressed())
            {
                //Dbl jump
                if (m_jumpCount == 1)
                {
                    // The count-1 test comes before the count-2 test on purpose: a first jump
                    // lowers the count to 1 only after this test, so one press cannot fire both
                    // jumps.
                    this.po.m_State = PlayerStates.Normal;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute");
                    m_myMachine.playSecondJumpAnim();
                    m_onGround = false;

                    m_jumpCount -= 1;
                    // Vertical speed is zeroed before the upward force, so the second jump's
                    // height does not depend on whether the character was rising or falling.
                    Vector2 newspeed = speed;
                    newspeed.Y = 0;
                    speed = newspeed;

                    applyForce(new Vector2(0, -700));
                    this.m_onGround = false;
                }
                //Single Jump
                if (m_jumpCount == 2)
                {
                    this.po.m_State = PlayerStates.Normal;
                    angle = 0;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute");
                    m_myMachine.playJumpAnim();
                    m_jumpCount -= 1;

                    Vector2 newspeed = speed;
                    newspeed.Y = 0;
                    speed = newspeed;

                    // The first jump also cancels the accumulated force before pushing up by 700,
                    // and resets the flying delay.
                    applyForce(-m_body._force + new Vector2(0, -700));
                    this.m_onGround = false;
                    m_FlyingDelay = 0;
                }
            }
        }

        



        public override void CheckPointReset(bool onDeath = false)
        {
            base.CheckPointReset(onDeath);
        }

        public override void playSpecialParticle()
        {
            String particuleName = "flyn_chant_in";
            // The particle name depends on the vision layer; it spawns only if the button is still
            // held, placed at the character centre relative to gameposition and attached to this
            // player.
            if (LevelLoader.GameContext.vision == Vision_Layer.OUTSIDE)
            {
                particuleName = "flyn_chant_out";
            }
            if (this.SpecialJumpDown())
            {
                Vector2 offsetToCenter = GetCenterPosition() - gameposition;
                m_SpecialParticules = ParticleManager.PlayParticle(particuleName, new Vector2(offsetToCenter.X, offsetToCenter.Y), this);
            }
        }

        public override void playShortSing()
        {
            AudioEngine.PlayFx("Flyn_normal", "Flyn_speak_long");
        }
    }
}
