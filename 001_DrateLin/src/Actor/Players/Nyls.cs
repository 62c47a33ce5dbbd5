/*
 * Implements a player who, besides a double jump, can hover and dash up to nbSpecialJump times
 * before landing again. Holding special jump in the air enters MagicSlide, where the player hangs
 * still and aims. Releasing launches a Pulse along the aimed angle whose speed decays over
 * MAX_COMPRESSION milliseconds, then falls back into MagicSlide. m_compressionTime is the timer
 * for both states: ControlerUpdate, onPause and resetJump set it, and update counts it down. A
 * sensor circle fixture is toggled by checkDashFixture, and landing outside these states refills
 * the dashes.
 */
using System;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using DrateLin.Engine.Physic;
using DrateLin.Engine.Physic.ContactSolver;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Box2D.net;
using DrateLin.Controller;
using DrateLin.Actor.Gameobject;


namespace DrateLin.Actor.Players
{
    class Nyls : Player
    {
        /// <summary>
        /// Millisecond countdown shared by MagicSlide (hover time left) and Pulse (dash strength);
        /// at or below zero it makes update leave MagicSlide.
        /// </summary>
        public float m_compressionTime;
        public float m_lastHookedAngle = 1.57f;
        public static float MAX_COMPRESSION = 800f;
        /// <summary>
        /// Dashes allowed per airborne period (3). m_specialjumpCount counts down from it, and
        /// nbSpecialJump - m_specialjumpCount indexes the dash animations, e.g. 3 - 2 = 1 for the
        /// second dash.
        /// </summary>
        public int nbSpecialJump;
        public int m_specialjumpCount;
        /// <summary>
        /// Dash direction (cos angle, sin angle), derived in ControlerUpdate and onPause; update
        /// multiplies it by the decaying Pulse speed.
        /// </summary>
        public Vector2 m_speedOrientation;
        public bool stopAnimPlayed;

        public Fixture m_dashFixture;
        public bool activeDashFixture;
 
        public Nyls(PhysicObject po, LevelContainer l, ControlerManager controler, GameCamera gc)
            : base(po, l, controler, gc)
        {
            m_jumpCount = m_iNbJumpMax;
            nbSpecialJump = 3;
            m_specialjumpCount = nbSpecialJump;
            po.m_oWeight = 2f;
            DrawPos = gameposition;
            m_CanSwitch = true;
            po.teinte = new Color(1f,1f,1f,1f);
            stopAnimPlayed = true;
        }

        public override void intialise()
        {
            base.intialise();
            CircleShape cs = new CircleShape();
            // The radius is 1.6 times half the primitive height in Box2D units; with the 41-unit
            // height from GetPrimitive, that is 32.8 / Constants.BOX2D_SPEED_RATIO.
            cs._radius = 1.6f * GetPrimitive().Height / (2f * Constants.BOX2D_SPEED_RATIO);
            m_dashFixture = m_body.CreateFixture(cs, 1.0f);
            m_dashFixture.SetSensor(true);
            m_dashFixture.SetRestitution(0);
            m_dashFixture._filter.categoryBits = 2;
            // Category bit 2 with a full 16-bit mask lets the fixture meet every category. It
            // starts as a sensor, and checkDashFixture decides when it may collide.
            m_dashFixture._filter.maskBits = 65535;
            m_dashFixture._userData = new fixtureUserData(false);

            MassData m = new MassData();
            m.mass = 2f;

            // The mass of 2 equals the gravity multiplier in update's -2 × gravity force during
            // Pulse and MagicSlide.
            m_body.SetMassData(ref m);
        }

        public void checkDashFixture()
        {
            // A pending activation makes the fixture solid once and clears the flag. It stays
            // solid only while in Pulse or MagicSlide with dashes left; every other case falls
            // through and turns it back into a collision-disabled sensor.
            if (activeDashFixture)
            {
                m_dashFixture.SetSensor(false);
                ((fixtureUserData)m_dashFixture._userData).m_EnableCollision = true;
                activeDashFixture = false;
            }
            if ((po.m_State == PlayerStates.Pulse || po.m_State == PlayerStates.MagicSlide) && m_specialjumpCount != 0)
            {
                return;
            }
            m_dashFixture.SetSensor(true);
            ((fixtureUserData)m_dashFixture._userData).m_EnableCollision = false;
            activeDashFixture = false;
            
        }

        public override void update(GameTime dt)
        {
            // This runs before this frame's state changes below, so it sees the state as it was on
            // entry.
            checkDashFixture();

            if (po.m_State == PlayerStates.Pulse || po.m_State == PlayerStates.MagicSlide)
            {
                applyForce(-2f*PhysicEngine.m_world.Gravity);
            }
            // Dashes are refilled only when grounded outside Pulse and MagicSlide, so touching
            // ground mid-dash keeps the current count.
            if (isOnGround() && po.m_State != PlayerStates.Pulse && po.m_State != PlayerStates.MagicSlide)
            {
                m_specialjumpCount = nbSpecialJump;
            }

            if(po.m_State == PlayerStates.MagicSlide)
            {
                po.m_direction = Direction.EAST;

                Vector2 stick = move();

                if (stick != Vector2.Zero)
                {
                    stick = Vector2.Normalize(stick);
                }

                // Hovering holds the body still while the aim follows the controls. Once the timer
                // is used up, the player leaves into Fly if glide is held, otherwise into Fall.
                m_compressionTime -= dt.ElapsedGameTime.Milliseconds;
                if (m_compressionTime > 0)
                {
                    speed = Vector2.Zero;
                    angle = getAngleUpdateControler(stick);
                    m_noFlip = true;
                }
                else
                {
                    if (m_speedOrientation.X < 0)
                        po.m_direction = Direction.WEST;
                    if (GlideDown())
                    {
                        po.m_State = PlayerStates.Fly;
                    }else
                    {
                        po.m_State = PlayerStates.Fall;
                        m_myMachine.startFallAnim();
                    }
                    m_noFlip = false;
                }
            }
            base.update(dt);

            //Effect
            if (po.m_State == PlayerStates.Pulse)
            {
                po.m_direction = Direction.EAST;

                // Zeroing the jump count on every Pulse update means a jump press during a dash
                // only cuts the dash short, because neither jump branch in ControlerUpdate matches
                // 0.
                m_jumpCount = 0;
                m_compressionTime -= dt.ElapsedGameTime.Milliseconds;
                // With t as the timer after this decrement, speed is the direction times 40 × ln(1
                // + (t/800)^5): t=800 gives about 27.7, t=600 about 8.5 and t=400 about 1.2. At
                // 250 ms or below the dash ends.
                if (m_compressionTime > 250)
                {
                    angle = FlynTools.getAngleFromVector(m_speedOrientation * new Vector2(1, -1));
                    speed = m_speedOrientation * 40f * (float)Math.Log(1 + Math.Pow(m_compressionTime / Nyls.MAX_COMPRESSION, 5));
                    float speedLenth = speed.Length();
                    if (speedLenth < 10 && stopAnimPlayed)
                    {
                        stopAnimPlayed = false;
                    }
                    if (speed.Length() < 1)
                    {
                        applyForce(m_body._force);
                        if (m_speedOrientation.X < 0)
                            po.m_direction = Direction.WEST;
                        angle = 0f * FlynTools.getAngleFromVector(move());
                    }
                }
                else
                {
                    // When the dash ends, the player returns to MagicSlide with a horizontal speed
                    // from the stick and the timer at 0. Unless special jump is held to re-arm the
                    // hover, the next update's MagicSlide branch drops straight to Fly or Fall.
                    stopAnimPlayed = true;
                    po.m_State = PlayerStates.MagicSlide;
                    Vector2 stick = move();
                    if(stick != Vector2.Zero)
                        stick = Vector2.Normalize(stick);
                    speed = new Vector2(MathHelper.Clamp(Player.MAX_SPEED_JUMP * stick.X, -Player.MAX_SPEED_JUMP - 2f, Player.MAX_SPEED_JUMP + 2f), 0);
                    m_compressionTime = 0;
                }
            }
        }

        public override void onPause(bool pause)
        {
            // Only resuming is handled, and base.onPause is never run for MagicSlide or Pulse.
            // Resuming in MagicSlide with special jump released launches a dash with the current
            // aim and the first-dash animation, but without the sound, particle or stats that
            // ControlerUpdate adds.
            if (!pause)
            {
                if (po.m_State == PlayerStates.MagicSlide)
                {

                    if (!m_controlerManager.SpecialJumpDown)
                    {
                        m_compressionTime = 0f;
                        speed = Vector2.Zero;
                        Vector2 stick = move();
                        stick = new Vector2((float)Math.Cos(angle), (float)Math.Sin(-angle));
                        if (stick == Vector2.Zero)
                        {
                            stick = new Vector2(0, 1);
                        }
                        m_speedOrientation = stick * new Vector2(1, -1);
                        po.m_State = PlayerStates.Pulse;
                        m_compressionTime = Nyls.MAX_COMPRESSION;
                        m_myMachine.firstpulseAnim(nbSpecialJump - m_specialjumpCount);
                        m_specialjumpCount--;
                        m_noFlip = true;
                    }
                }
                else
                    if (po.m_State != PlayerStates.Pulse)
                    {
                        base.onPause(pause);
                    }
            }
        }

        public float getAngleUpdateControler(Vector2 stick)
        {
            if (!m_controlerManager.SpecialJumpDown)
                return angle;

            if (stick == Vector2.Zero && !m_controlerManager.isTargetingWithMouse) //on laise l'angle precedent si le stick n'est pas touché et que les controles ne se font pas à la sourie.
                return angle;
            if (m_controlerManager.isUsingPad())
            {
                // Pad aim needs the stick pushed to at least 0.95 of its full length, otherwise
                // the previous angle is kept. The angle is acos of X with its sign opposite to Y,
                // e.g. (0,-1) gives 1.57 and (0,1) gives -1.57.
                if (stick.Length() < 0.95f)
                {
                    return angle;
                }
                if (stick.Y < 0)
                {
                    return (float)Math.Acos(stick.X);
                }
                else
                {
                    return -(float)Math.Acos(stick.X);
                }
            }
            else
            {
                float angleStep = .1f;

                // Keyboard aim turns by 0.1 rad per call and flips by about π when up or down is
                // just pressed.
                if (!m_controlerManager.isTargetingWithMouse || !m_controlerManager.isUsingMouse)
                {
                    if (stick.X < 0)
                        angle -= angleStep;
                    if (stick.X > 0)
                        angle += angleStep;
                    if (m_controlerManager.DownJustPressed || m_controlerManager.UpJustPressed)
                    {
                        angle += 3.14f;
                    }
                    return angle;
                }
                else
                {
                    Vector2 Corrected = GetCenterPosition() - Camera.Position * new Vector2(1, -1) + Camera.ScreenSize / 2;

                    stick = m_controlerManager.GetMousePosition() - Corrected;
                    stick *= new Vector2(1, -1) * Camera.m_actualRatio * Camera.m_Zoom;

                    //camera (repere Flyn)
                    Vector2 player = m_controlerManager.GetMousePosition() - (Camera.ScreenSize / (2 * LevelLoader.GameContext.screenRatio));
                    // Mouse aim uses the mouse offset from the screen centre with X mirrored, plus
                    // the player's offset from the camera scaled by ratio and zoom; the angle
                    // comes from the negation of that vector.
                    player *= new Vector2(-1, 1);

                    player += (GetCenterPosition() * new Vector2(1, -1) - Camera.Position) * Camera.m_actualRatio * Camera.m_Zoom;

                    stick = player; // enfaite on ne se sert pas du repère du monde.


                    return FlynTools.getAngleFromVector(-stick);
                    
                }
            }
        }

        public override void resetJump()
        {
            if (po.m_State == PlayerStates.Pulse)
            {
                m_noFlip = false;
                po.teinte = Color.White;
                angle = 0;
            }
            // This is set on every call, even when the base reset below is skipped.
            m_compressionTime = 2000;
            // States mid-special or riding a draft keep their jump and dash counts. In MagicSlide,
            // m_onGround is then forced false so the hover is not treated as grounded.
            if (po.m_State != PlayerStates.MagicSlide && po.m_State != PlayerStates.HitDraft && po.m_State != PlayerStates.Special3 && po.m_State != PlayerStates.Special2)
            {
                m_noFlip = false;
                base.resetJump();

                m_specialjumpCount = nbSpecialJump;
            }


            if (po.m_State == PlayerStates.MagicSlide)
            {
                m_onGround = false;
            }
        }

        public override void CheckPointReset(bool onDeath = false)
        {
            // A negative timer makes a MagicSlide in progress end on its next update.
            m_compressionTime = -1;
            m_specialjumpCount = nbSpecialJump;
            m_noFlip = false;
            m_apm.SetAnimation("static", false);
            base.CheckPointReset(onDeath);
        }

        public override Rectangle GetPrimitive()
        {
            // A fixed 33 × 41 box sits 68 below gameposition, and 16 - 33/2 is 0 in integer
            // division, so X is unchanged. E.g. gameposition (100,200) gives a top-left of
            // (100,268), or (100,386) when in Accrop.
            Rectangle res = new Rectangle((int)gameposition.X, (int)gameposition.Y, 33, 41);

            res.Height = 41;
            res.Width = 33;

            int delay = 68;

            res.Y += delay;

            if (po.m_direction == Direction.WEST)
                res.X += 16 - res.Width / 2;
            else
                res.X += 16 - res.Width / 2;

            if (po.m_State == PlayerStates.Accrop)
            {
                res.Y += 118;
            }

            return res;
        }

        public override void ControlerUpdate()
        {
            Vector2 pos = m_body.GetWorldCenter();

            // While FreezeControl is positive, everything is skipped, including base input
            // handling.
            if (FreezeControl > 0)
            {
                return;
            }
            base.ControlerUpdate();
            if (po.m_State == PlayerStates.Special3 || po.m_State == PlayerStates.Special2 || po.m_State == PlayerStates.HitDraft || po.m_State == PlayerStates.Special1)
            {
                return;
            }

            // Releasing special jump in MagicSlide fires a dash if any are left. The first dash of
            // an airborne period zeroes the speed and uses firstpulseAnim; later ones keep the
            // current speed and use pulseAnim. E.g. the -1.57 set by a grounded press gives a
            // direction of about (0,-1), the same sign as the upward jump force.
            if (SpecialJumpReleased() && po.m_State == PlayerStates.MagicSlide)
            {
                if (m_specialjumpCount == nbSpecialJump)
                {
                    AudioEngine.PlayFx("Orange_Flyn", "Orange_Flyn_Pulse_Start", false);
                    ParticleManager.PlayParticle(po.name + "_boost", GetCenterPosition() - gameposition, this);
                    m_compressionTime = 0f;
                    speed = Vector2.Zero;
                    Vector2 stick = move();
                    stick = new Vector2((float)Math.Cos(angle), (float)Math.Sin(-angle));
                    if (stick == Vector2.Zero)
                    {
                        stick = new Vector2(0, 1);
                    }
                    m_speedOrientation = stick * new Vector2(1, -1);
                    po.m_State = PlayerStates.Pulse;
                    m_compressionTime = Nyls.MAX_COMPRESSION;
                    m_myMachine.firstpulseAnim(nbSpecialJump - m_specialjumpCount);
                    m_specialjumpCount--;
                    m_noFlip = true;

                    LevelLoader.modifieSteamStats("dashCount", 1);
                    m_lastHookedAngle = angle;
                }
                else if (m_specialjumpCount > 0)
                {
                    AudioEngine.PlayFx("Orange_Flyn", "Orange_Flyn_Pulse_Start", false);
                    ParticleManager.PlayParticle(po.name + "_boost", GetCenterPosition() - gameposition, this);
                    m_compressionTime = 0f;
                    Vector2 stick = move();
                    stick = new Vector2((float)Math.Cos(angle), (float)Math.Sin(-angle));
                    if (stick == Vector2.Zero)
                    {
                        stick = new Vector2(0, 1);
                    }
                    m_speedOrientation = stick * new Vector2(1, -1);
                    po.m_State = PlayerStates.Pulse;
                    m_compressionTime = Nyls.MAX_COMPRESSION;
                    m_myMachine.pulseAnim(nbSpecialJump - m_specialjumpCount);
                    m_specialjumpCount--;
                    m_noFlip = true;
                    LevelLoader.modifieSteamStats("dashCount", 1);
                    m_lastHookedAngle = angle;
                }
            }

            if (SpecialJumpPressed())
            {

                if (po.m_State != PlayerStates.WallSlide && po.m_State != PlayerStates.ColSlide && po.m_State != PlayerStates.Accrop)
                {

                    // Shifts the centre half a primitive height (20.5) against m_WallNormal before
                    // entering the hover.
                    setCenterPosition(GetCenterPosition() - m_WallNormal * ((float)GetPrimitive().Height / 2));
                    if (m_specialjumpCount > 0)
                    {
                        po.m_State = PlayerStates.MagicSlide;

                        // A full count means this is the first special of the airborne period: aim
                        // straight up (-1.57) and push off with a small upward force. Later
                        // presses reuse the last dash angle.
                        if (m_specialjumpCount == nbSpecialJump)
                        {
                            angle = -1.57f;
                            applyForce(new Vector2(0, -200));
                            m_myMachine.StartBlockAnim();
                            AudioEngine.PlayFx("Orange_Flyn", "Orange_Flyn_Pulse_Ground", false);
                        }else{
                            angle = this.m_lastHookedAngle;
                            if (po.m_State == PlayerStates.Pulse  || po.m_State == PlayerStates.MagicSlide)
                            {
                                m_myMachine.stopPulsAnim(nbSpecialJump - m_specialjumpCount);
                            }else{
                                m_myMachine.pulseBlockAnim(nbSpecialJump - m_specialjumpCount);
                            }
                        }
                    }
                    else
                    {
                        // With no dashes left, pressing during a Pulse cuts it short: a timer of 0
                        // sends the next Pulse update into its end branch.
                        if (po.m_State == PlayerStates.Pulse)
                        {
                            this.m_noFlip = false;
                            speed = Vector2.Zero;
                             m_compressionTime = 0f;
                        }

                    }
                }
            }
            if (SpecialJumpDown())
            {
                // While held and these conditions hold, each call re-enters MagicSlide and resets
                // the hover timer to 500, keeping the player still mid-air.
                if (m_specialjumpCount > 0 && po.m_State != PlayerStates.WallSlide && po.m_State != PlayerStates.ColSlide && po.m_State != PlayerStates.Accrop && po.m_State != PlayerStates.Special1 && po.m_State != PlayerStates.Mort && !m_onGround)
                {

                    po.m_State = PlayerStates.MagicSlide;
                    m_compressionTime = 500f;
                    m_onGround = false;
                    speed = Vector2.Zero;
                    m_myMachine.pulseBlockAnim(nbSpecialJump - m_specialjumpCount);

                }
            }


            if (ShortSingPressed())
            {
                // This works only from Fall while grounded. A FreezeControl of 500 then blocks all
                // control input, and the speed and accumulated force are cleared.
                if (po.m_State == PlayerStates.Fall && isOnGround())
                {
                    AudioEngine.PlayFx("Orange_Flyn", "Orange_flyn_speak", false);
                    m_myMachine.playCallAnim();
                    FreezeControl = 500;
                    speed = Vector2.Zero;
                    applyForce(-m_body._force);
                }
            }

            // Crouching and wall or column slides skip glide and jump handling entirely.
            if (po.m_State == PlayerStates.Accrop || po.m_State == PlayerStates.WallSlide || po.m_State == PlayerStates.ColSlide)
            {
                return;
            }

            // Jumps push with negative Y, so a positive Y speed is downward, and gliding starts
            // only while falling.
            if (GlideDown() && !isOnGround() && po.m_State != PlayerStates.Fly && speed.Y > 0 && po.m_State != PlayerStates.Pulse)
            {
                playShortSing();
                m_myMachine.startGlidAnim();
            }

             if (GlidePressed())
            {
                if(po.m_State == PlayerStates.Pulse)
                    m_compressionTime = 0;
                
            }

            if (JumpPressed())
            {
                if (po.m_State == PlayerStates.Pulse)
                {
                    m_compressionTime = 0f; 

                }

                if (po.m_State == PlayerStates.MagicSlide)
                {
                    return;
                }

                // Checking 1 before 2 makes one press use one jump: from 2 only the second branch
                // matches and leaves 1, and from 1 the count drops to 0 before the second test.
                // Both branches zero the vertical speed before the -700 push, so the push starts
                // from rest vertically.
                if (m_jumpCount == 1)
                {
                    po.m_State = PlayerStates.Fall;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute", false);
                    m_myMachine.playJumpAnim();
                    m_jumpCount -= 1;
                    Vector2 vel = speed;
                    vel.Y = 0;
                    speed = vel;
                    applyForce(new Vector2(0, -700));
                    m_onGround = false;
                }

                if (m_jumpCount == 2)
                {
                    angle = 0;
                    po.m_State = PlayerStates.Fall;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute", false);
                    m_myMachine.playJumpAnim();
                    m_jumpCount -= 1;
                    Vector2 vel = speed;
                    vel.Y = 0;
                    applyForce(-m_body._force);
                    speed = vel;
                    applyForce(new Vector2(0, -700));
                    m_onGround = false;
                    m_FlyingDelay = 0;
                }
            }
        }

        public override void onContact(Contact c)
        {
            base.onContact(c);
            gameobjectContactSolver otherUserData = c._fixtureA._body._userData as gameobjectContactSolver;
            if (otherUserData == null)
                otherUserData = c._fixtureB._body._userData as gameobjectContactSolver;

            if (otherUserData == null)
                return;


            B2GameObject a = otherUserData.m_owner as B2GameObject;
            if (a != null)
            {
                if ((a.po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.MAJOR_STATIC)
                {
                }
            }
        }

        public override void quitGround()
        {
            if (po.m_State != PlayerStates.MagicSlide)
                base.quitGround();
        }
    }
}
