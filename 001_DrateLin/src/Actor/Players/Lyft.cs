/*
 * Drives a player character that can stick to platform surfaces and walk along them while the
 * special-jump input is held; this is the Hooked state. onContact stores the normal from platform
 * contacts. While hooked, update keeps a short history of these normals, and HookedAngleUpdate
 * smooths it into a body angle and a pull toward the surface. When the history cancels out, update
 * drops the character to Dash. ControlerUpdate sends hooked frames to hookedControlerUpdate, which
 * moves along the surface or jumps off; in other states it handles sticking, jumps and an air
 * boost. m_WallNormal is cleared at the end of each update, so it only holds contacts reported
 * since the last update.
 */
using System;
using System.Collections.Generic;
using DrateLin.Engine;
using DrateLin.Controller;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Box2D.net;
using ToMapEditor;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Players
{
    class Lyft : Player
    {
        /// <summary>
        /// Set to the raw contact normal in onContact, then to its negated, normalized form in
        /// update.
        /// </summary>
        public Vector2 m_LastNormal;

        public bool isStuckWalking;
        public bool wasStuckWalking;

        /// <summary>
        /// History of negated wall normals while hooked; update removes the oldest once it holds
        /// more than 10, so it never exceeds 11 entries.
        /// </summary>
        private List<Vector2> m_NormalListLyftSpecial;
        /// <summary>
        /// Normalized sum of the history; it drives the pull, the facing and the jump count off the
        /// wall.
        /// </summary>
        public Vector2 m_restitutedNormal;
        /// <summary>
        /// Plain average of the history; a length under 0.1 means the recent normals cancel out,
        /// and the hook is dropped.
        /// </summary>
        public Vector2 m_restituedSum;
        /// <summary>
        /// +1 when the smoothed normal is close to the current one, -1 at bends;
        /// hookedControlerUpdate turns this into a factor of 6 or 4.
        /// </summary>
        public float m_speedBooster;

        public Fixture m_dashFixture;

        public bool m_GlueBoosterEnable;

        /// <summary>
        /// Milliseconds spent hooked since the last report to the stuckTime stat.
        /// </summary>
        int gluTimer;

        public Lyft(PhysicObject po, DrateLin.Engine.LevelContainer l, ControlerManager controler, GameCamera gc) : base(po, l, controler, gc)
        {
            m_jumpCount = m_iNbJumpMax;
            po.m_oWeight = 2;
            DrawPos = gameposition;
            m_CanSwitch = true;
            (po as B2Player).teinte = new Color(1f, 1f, 1f, 1f);

            m_NormalListLyftSpecial= new List<Vector2>();

        }

        public override void intialise()
        {
            base.intialise();
        }

        public override void update(GameTime dt)
        {


            // Normalized so the history and the 0.25 comparison work on unit vectors.
            if (m_WallNormal!=Vector2.Zero)
            {
                m_WallNormal = Vector2.Normalize(m_WallNormal);
            }
            checkSwitchView();
            // Negated for the hooked logic, then negated back before base.update.
            m_WallNormal *= -1;
            if (po.m_State == PlayerStates.Hooked)
            {
                gluTimer+=dt.ElapsedGameTime.Milliseconds;
                checkSwitchView();


                if (m_NormalListLyftSpecial.Count > 10)
                    m_NormalListLyftSpecial.RemoveAt(0);
                m_NormalListLyftSpecial.Add(m_WallNormal);

                m_onGround = false;
                m_fixture.SetFriction(1);
                m_restitutedNormal = HookedAngleUpdate();
                // Example: current normal (1, 0) against smoothed (0.8, 0.6) differ by about 0.63,
                // so the booster becomes -1.
                if ((m_restitutedNormal-m_WallNormal).Length()>0.25)
                {
                    m_speedBooster = -1;
                }
               else
                {
                    m_speedBooster = 1;
                }

                
                                                
                if (m_glideParticleSystem != null)
                    m_glideParticleSystem.m_forceKillSystem = true;

                // Restores two jumps on every hooked update.
                m_jumpCount = 2;
                m_disableRopeCollision = false;

                // Two pulls hold the body on the surface: 500 along minus the smoothed normal and
                // 100 along minus the history average.
                applyForce(-m_restitutedNormal * 500);
                applyForce(-m_restituedSum * 100);

                // Also reached with an empty history, since the average is then zero.
                if (m_restituedSum.Length() < .1)
                {
                    speed = Vector2.Zero;
                    po.m_State = PlayerStates.Dash;
                    angle = 0;
                    m_myMachine.stopStuckAnim();
                    wasStuckWalking = false;
                    isStuckWalking = false;
                    stopWalkSound();

                    m_noFlip = false;
                }
               
            }
            else
            {
                // Reports the hooked time once after leaving the Hooked state, then resets it so
                // it is not counted twice.
                if (gluTimer!=0)
                {
                    LevelLoader.modifieSteamStats("stuckTime", gluTimer);

                    gluTimer = 0;
                }
            }
            // m_LastNormal keeps the negated value; the sign is restored for base.update, and the
            // normal is then cleared so only contacts reported after this point count next time.
            m_LastNormal = m_WallNormal;
            m_WallNormal *= -1;
            base.update(dt);
            m_WallNormal = Vector2.Zero;
        }

        /// <summary>
        /// Stops the previous footstep sound before starting a new one so loops do not overlap; the
        /// sound chosen depends on whether the character is hooked.
        /// </summary>
        protected override void playFootSteps()
        {
            if ((po.m_State != PlayerStates.Hooked))
            {
                if (footSteps != null)
                    AudioEngine.StopFx(footSteps);
                footSteps = AudioEngine.PlayFx("Flyn_normal", "Flyn_walk");
            }
            else
            {
                if (footSteps != null)
                    AudioEngine.StopFx(footSteps);
                footSteps = AudioEngine.PlayFx("Green_Flyn", "Green_Flyn_Stick_Walk");
            }
        }

        protected override void stopWalkSound()
        {
            if ((po.m_State != PlayerStates.Hooked))
            {
                base.stopWalkSound();
            }
            else
            {
                // While hooked, the walk sound keeps playing as long as the character is still
                // walking along the surface.
                if (footSteps != null && (!isStuckWalking ))
                    AudioEngine.StopFx(footSteps);
            }
        }

        private void checkSwitchView()
        {
        }

        /// <summary>
        /// Sums the history, stores its average in m_restituedSum, and sets angle from the
        /// normalized sum n as acos(-n.Y) signed by -n.X; for example, n = (1, 0) gives π/2. Called
        /// from update and again from Draw.
        /// </summary>
        public Vector2 HookedAngleUpdate()
        {
            m_restituedSum = Vector2.Zero;
            Vector2 tempNorm = new Vector2(0, 0);
            foreach (Vector2 n in m_NormalListLyftSpecial)
            {
                tempNorm += n;
                m_restituedSum += n / m_NormalListLyftSpecial.Count;
 
            }

            
              

            if (tempNorm != Vector2.Zero)
                tempNorm = Vector2.Normalize(tempNorm);
            else
            {
                angle = 0;
                return Vector2.Zero;
            }

            float resultAngle = 0;


            float upVectorAngle = Vector2.Dot(tempNorm, -Vector2.UnitY);
            float rightVectorAngle = Vector2.Dot(tempNorm, -Vector2.UnitX);
            float rawAngle;
            // A normal with no X part would give a sign of 0, so vertical normals take the else
            // branch: (0, -1) gives 0 and (0, 1) gives -π.
            if (rightVectorAngle != 0)
            {
                rawAngle = (float)Math.Acos(upVectorAngle);
                resultAngle = (float)(Math.Sign(rightVectorAngle) * -rawAngle);
            }
            else
            {
                resultAngle = -(float)((Math.PI / 2) + Math.Sign(tempNorm.Y) * Math.PI / 2);

            }


            angle = resultAngle;
            return tempNorm;
        }

        /// <summary>
        /// While hooked, shifts the draw position and derives facing from input relative to the
        /// surface, inverting it when the smoothed normal's Y is zero or positive.
        /// </summary>
        public override void Draw(RenderManager rm)
        {
            if (po.m_State == PlayerStates.Hooked)
            {
                
                SetHookedDrawParams();

                flipBeforDrawHooked();
                SetGfxParams(rm);
                if (m_restitutedNormal.Y >= 0)
                {
                    if ((po as B2Player).m_direction == Direction.Right)
                        (po as B2Player).m_direction = Direction.Left;
                    else
                        (po as B2Player).m_direction = Direction.Right;
                }

            }

            base.Draw(rm);
        }

        private void flipBeforDrawHooked()
        {
            // The Z of this cross product is move.X·n.Y + move.Y·n.X, with move's Y flipped; a
            // negative value faces Right, otherwise Left.
            Vector3 v1 = new Vector3(move().X, -move().Y, 0);
            Vector3 v2 = new Vector3(m_restitutedNormal.X, m_restitutedNormal.Y, 0);

            float z = Vector3.Cross(v1,v2).Z;
            if (z < 0)
                (po as B2Player).m_direction = Direction.Right;

            else
                (po as B2Player).m_direction = Direction.Left;
             

        }

        private void SetHookedDrawParams()
        {
            if (po.m_State == PlayerStates.Hooked)
            {
                Vector2 temp = this.HookedAngleUpdate();

                // The height is always 41, so half is 20 in integer math: with temp (0, 1), the Y
                // of gameposition drops by 40; with temp (0, -1), it does not change.
                gameposition -= new Vector2(0, (GetPrimitive().Height / 2)) // centre
                    + (GetPrimitive().Height / 2) * temp; // perpendiculaire au sol
            }
        }

        /// <summary>
        /// Nothing is reset while hooked or while special is held; otherwise the stuckHelper boost
        /// is re-armed before the base reset.
        /// </summary>
        public override void resetJump()
        {
            if (po.m_State == PlayerStates.Hooked ||
               SpecialJumpDown())
                return;
            m_GlueBoosterEnable = true;
            base.resetJump();
            m_IsOnWall = false;

        }

        public override Rectangle GetPrimitive()
        {

            // A fixed 33 by 41 box, moved down by 67 and by 110 more when crouched; the X offset
            // is 16 - 33/2 = 0 in integer math for either facing. Example: gameposition (100, 200)
            // gives (100, 267, 33, 41), or Y 377 when crouched.
            Rectangle temp = new Rectangle((int)gameposition.X, (int)gameposition.Y, 33, 41);
              temp.Height = 41;
              temp.Width = 33;


            int gluSize = 67;
              temp.Y += gluSize;
              

              if ((po as B2Player).m_direction == Direction.Right) temp.X += 16 - temp.Width / 2; else
                  temp.X += 16 - temp.Width / 2;

              if (po.m_State == PlayerStates.crouched)


                  temp.Y += 110;

              return temp;
            
        }


        /// <summary>
        /// Ignored on moving platforms or while bouncing; otherwise, landing with special held
        /// sticks the character to the surface.
        /// </summary>
        public override void onGroundCollide()
        {
            if (po.m_State == PlayerStates.MovingPlateforme || po.m_State == PlayerStates.bouncing)
                return;
            base.onGroundCollide();
            if (SpecialJumpDown() && po.m_State != PlayerStates.Hooked)
            {
                JustStuck();
            }

           
        }

        /// <summary>
        /// Clears the stored normal and the history so the next stick does not reuse normals from
        /// the platform just left.
        /// </summary>
        public void leaveMovingPlateforme()
        {
            if (po.m_State == PlayerStates.MovingPlateforme)
                po.m_State = PlayerStates.midair;
            m_WallNormal =Vector2.Zero;
            m_NormalListLyftSpecial.Clear();
        }
        public override void quitGround()
        {
           
            // Leaving the ground with special held only resets the body angle.
            if (!isOnGround())
            {
                if (SpecialJumpDown()  && po.m_State != PlayerStates.Hooked)
                {
                    angle = 0;

                }
                
            }
            
  
        }

        public override void WallCollid()
        {
            if (po.m_State == PlayerStates.MovingPlateforme || po.m_State == PlayerStates.bouncing)
                return;
            base.WallCollid();
            if (SpecialJumpDown() && po.m_State != PlayerStates.Hooked)
            {
                JustStuck();


            }

        }

        /// <summary>
        /// Does nothing on a rope; otherwise stops motion, sets FreezeControl to 240
        /// (ControlerUpdate returns at once while it is positive), and clears the history so
        /// smoothing starts from the new surface.
        /// </summary>
        private void JustStuck()
        {
            if (m_onRope)
                return;
            
            base.stopStateSounds();
            po.m_State = PlayerStates.Hooked;
            speed = Vector2.Zero;
            FreezeControl = 240;
            m_myMachine.stuckAnim();
            m_NormalListLyftSpecial.Clear();
            m_wasWalking = false;


            AudioEngine.PlayFx("Green_Flyn", "Green_Flyn_Stick_Start");
        }

        /// <summary>
        /// Grown by 10 on the left and top and by 20 in width; the height is unchanged, so the
        /// bottom edge moves up by 10.
        /// </summary>
        public Rectangle getHookedPrimitive()
        {
            Rectangle temp = GetPrimitive();

            temp.X -= 10;
            temp.Y -= 10;

            temp.Width += 20;

            return temp;
        }


        /// <summary>
        /// Per-frame input for the Hooked state; slashing, launching and bouncing states skip it.
        /// </summary>
        public void hookedControlerUpdate()
        {
            if (po.m_State== PlayerStates.slashing
                ||po.m_State == PlayerStates.launching
                || po.m_State == PlayerStates.bouncing)
                return;

            // Releasing special drops the stick; the state becomes midair before resetJump is
            // called, which would otherwise return early for Hooked.
            if (SpecialJumpReleased() || !SpecialJumpDown())
            {
                m_IsOnWall = false;
                po.m_State = PlayerStates.midair;
                m_myMachine.stopStuckAnim();
                wasStuckWalking = false;
                isStuckWalking = false;
                stopWalkSound();
                m_noFlip = false;
                angle = 0;
                m_onGround = true;

                if(isOnGround())
                resetJump();
                return;

            }
            else
            {
                wasStuckWalking = isStuckWalking; 

                m_restitutedNormal = Vector2.Normalize(m_restitutedNormal);
                // Surface tangent: the wall normal rotated 90 degrees.
                Vector2 axisNorm = new Vector2(-m_WallNormal.Y, m_WallNormal.X);

                // Stick input with Y flipped, projected on the tangent and scaled by 20 before
                // clamping to ±1, so a projection of 0.05 already gives full speed.
                float controlDir = (float)MathHelper.Clamp(Vector2.Dot(axisNorm * 20, move() * new Vector2(1, -1)), -1, 1);

                speed = Vector2.Zero;
                // Force along the tangent is 125 × (5 + booster): 750 on even surfaces and 500 at
                // bends for full input.
                Vector2 temp = controlDir * 125 *
                    axisNorm* (5 + (float)m_speedBooster);
                isStuckWalking = (temp.Length()>1);

                
                applyForce(temp);

                // True only when the walking flag changed since the last frame, so the footstep
                // sound starts or stops once per change.
                if (!isStuckWalking==wasStuckWalking)
                {
                    if (!isStuckWalking)
                        stopWalkSound();
                    else
                        playFootSteps();
                }

                if (JumpPressed())
                {
                    angle = 0;
                    if (m_jumpCount > 0)
                    {
                        
                        AudioEngine.PlayFx("Flyn_normal", "Flyn_saute");
                        // A smoothed normal with Y below -0.5 leaves one jump instead of the
                        // restored two.
                        if (m_restitutedNormal.Y < -0.5)
                            m_jumpCount = 1;
                        po.m_State = PlayerStates.midair;

                        m_myMachine.playJumpAnim();

                        Vector2 tempSpeed = speed;
                        tempSpeed.Y = 0;
                        speed = tempSpeed;
                        // Accumulated force is cancelled only when the wall normal's Y is above
                        // -0.5; the character is then pushed 700 along the negative wall normal.
                        if (m_WallNormal.Y > -.5)
                        {
                            applyForce(-m_body._force);
                        }

                        applyForce(-700 * m_WallNormal);
                        m_onGround = false;
                        

                       
                    }
                    // The state ends as Dash whether or not a jump was available, with a short
                    // FreezeControl of 20.
                    po.m_State = PlayerStates.Dash;
                    stopWalkSound();
                    FreezeControl = 20;
                    return;
                }
               

            }
        }

        public void usingWingControlerUpdate()
        {
        }

        /// <summary>
        /// Returns at once while FreezeControl is positive, before even the base update; hooked
        /// frames go to hookedControlerUpdate.
        /// </summary>
        public override void ControlerUpdate()
        {
           
            if (FreezeControl > 0)
            {
                return;
            }
            base.ControlerUpdate();
            if (po.m_State == PlayerStates.launching
                || po.m_State == PlayerStates.bouncing
                || po.m_State == PlayerStates.slashing
                || po.m_State==PlayerStates.MovingPlateforme)
                return;
            if (po.m_State == PlayerStates.Hooked)
            {
                hookedControlerUpdate();
                return;
            }

           
            // A fresh special press first tries the air boost in stuckHelper.
            if (SpecialJumpPressed())
            {
                stuckHelper();
            }

            if (SpecialJumpDown())
            {
                if (po.m_State != PlayerStates.crouched
                    && po.m_State != PlayerStates.sliding
                    &&po.m_State!=PlayerStates.slidingCrouched)
                {
                    // Sticks when a contact normal was reported this update, except on a rope when
                    // that normal is exactly UnitY; otherwise special becomes Dash unless
                    // grabbing.
                    if(!(po.m_State == PlayerStates.MovingPlateforme))
                        if (m_WallNormal != Vector2.Zero && (!m_onRope || !(m_WallNormal==Vector2.UnitY)))
                        {
                            JustStuck();
                        }
                        else
                        {
                            if(!(po.m_State == PlayerStates.grab))
                                 po.m_State = PlayerStates.Dash;
                        }
                }

            }
            if (SpecialJumpReleased())
            {
                if (po.m_State != PlayerStates.crouched 
                    && po.m_State != PlayerStates.sliding
                    && po.m_State != PlayerStates.slidingCrouched)
                {

                    if (po.m_State != PlayerStates.grab && po.m_State != PlayerStates.MovingPlateforme)
                    po.m_State = PlayerStates.midair;
                }
            }

            if (po.m_State == PlayerStates.crouched
                 || po.m_State == PlayerStates.sliding
                    || po.m_State == PlayerStates.slidingCrouched)
                return;
            // Gliding starts only in the air while speed.Y is positive.
            if (GlideDown() && !isOnGround() &&
                po.m_State != PlayerStates.grab &&
                po.m_State != PlayerStates.Hooked && speed.Y>0)
            {
                playShortSing();               
                m_myMachine.startGlidAnim(); 
            }
            if (JumpPressed())
            {
                if (po.m_State == PlayerStates.onWall)
                    po.m_State = PlayerStates.midair;


                // Count 1 is tested before count 2 so one press spends one jump; testing 2 first
                // would drop it to 1 and fire this block too. The count-2 jump also cancels
                // accumulated force before the 700 push.
                if (m_jumpCount == 1)
                {
                    po.m_State = PlayerStates.midair;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute");


                    m_myMachine.playJumpAnim();

                    m_jumpCount -= 1;
                    Vector2 temp = speed;
                    temp.Y = 0;
                    speed = temp;
                    applyForce(new Vector2(0, -700));
                    m_onGround = false;
                    angle = 0;
                }
                if (m_jumpCount == 2)
                {
                    angle = 0;
                    po.m_State = PlayerStates.midair;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute");


                    m_myMachine.playJumpAnim();

                    m_jumpCount -= 1;
                    Vector2 temp = speed;
                    temp.Y = 0;
                    speed = temp;

                    applyForce(-m_body._force);
                    applyForce(new Vector2(0, -700));
                    m_onGround = false;
                    angle = 0;
                }

            }

            if (ShortSingPressed())
            {
                // The call plays only in midair state while touching ground; it stops the
                // character and freezes controls with 500.
                if (po.m_State == PlayerStates.midair && isOnGround())
                {

                    AudioEngine.PlayFx("Green_Flyn", "Green_flyn_speak");
                    m_myMachine.playCallAnim();
                    FreezeControl = 500;
                    speed = Vector2.Zero;
                    applyForce(-m_body._force);
                }
            }

        }

        /// <summary>
        /// One boost per resetJump, only after a jump has been used, with a nonzero stick direction
        /// and positive speed.Y. Vertical speed is zeroed and a push of 1000 along the stick is
        /// applied, or 350 while jump is held.
        /// </summary>
        private void stuckHelper()
        {
            if (    (
                        po.m_State != PlayerStates.MovingPlateforme &&
                        m_GlueBoosterEnable && 
                        m_jumpCount < m_iNbJumpMax)
                )
            {
                m_GlueBoosterEnable = false;
                int force = 1000;
                Vector2 controlDir = (move() * new Vector2(1, -1));
                if (m_controlerManager.JumpDown)
                {
                    force = 350;
                }

                if (controlDir != Vector2.Zero)
                {
                    Vector2 normalDir = Vector2.Normalize(controlDir);
                    if(speed.Y > 0)
                    {
                        speed = new Vector2(speed.X, 0);
                        applyForce(force * normalDir);
                    }
                }
            }
        }

        /// <summary>
        /// Records the normal only for platform contacts; it is negated when fixture B's body is
        /// not the player's, so the stored normal has the same orientation whichever fixture the
        /// player is.
        /// </summary>
        public override void onContact(Box2D.net.Contact c)
        {
            base.onContact(c);
            WorldManifold wc;
            c.GetWorldManifold(out wc);

            Vector2 tempNormal = wc._normal;

            DrateLin.Engine.Physic.ContactSolver.contactSolver cs1 = (c._fixtureA._body._userData as DrateLin.Engine.Physic.ContactSolver.contactSolver);
            DrateLin.Engine.Physic.ContactSolver.contactSolver cs2 = (c._fixtureB._body._userData as DrateLin.Engine.Physic.ContactSolver.contactSolver);
            Plateforme p;
            if (cs2 is DrateLin.Engine.Physic.ContactSolver.playerContactSolver)
            {
                if (!(cs1 is DrateLin.Engine.Physic.ContactSolver.plateformeContactSolver))
                    return;

                p = (cs1 as DrateLin.Engine.Physic.ContactSolver.plateformeContactSolver).m_owner;

            }
            else
            {
                tempNormal *= -Vector2.One;
                if (!(cs2 is DrateLin.Engine.Physic.ContactSolver.plateformeContactSolver))
                    return;

                p = (cs2 as DrateLin.Engine.Physic.ContactSolver.plateformeContactSolver).m_owner;
            }

            m_WallNormal = tempNormal;
            m_LastNormal = tempNormal;





        }

        
    }
}
