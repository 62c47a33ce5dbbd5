/*
 * Abstract base for a controllable character: it builds a circular physics body, then drives it
 * each frame from the contact normals gathered since the last step and from controller input.
 * update first tests for crushing, works out ground, wall and slope state and runs walk particles
 * and footsteps. It then runs the state machine, moves the camera and handles death lines,
 * checkpoint tubes and rope hang or climb transitions. Last, it calls ControlerUpdate, which turns
 * stick input into forces or direct speed depending on po.m_State. Death (onHit) and the back
 * button both enter BACKCHECKPOINT with collisions cleared, and CheckPointReset restores them once
 * the state machine reports the animation finished. intialise must run before update, because it
 * creates the state machine, the body and the contact solver.
 */
using System;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;
using Box2D.net;
using DrateLin.Controller;
using DrateLin.Engine.ToMapParticule;

using DrateLin.Actor.Gameobject;


namespace DrateLin.Actor.Players
{
    /// <summary>
    /// Shared movement and life cycle for the playable characters; type tests on Nyls, Lyft, Ywok
    /// and Flyn exempt their SPECIAL or GLIDEDOWN states from the generic rules below.
    /// </summary>
    public abstract class Player : GameObject
    {
        /// <summary>
        /// Set to gameposition in the constructor.
        /// </summary>
        public Vector2 DrawPos;
        /// <summary>
        /// Null means a respawn goes to m_RespawnPosition, and the back button does nothing.
        /// </summary>
        public CheckPoint m_currentCheckpoint;
        /// <summary>
        /// Set true by onHit and false by the back button; passed as onDeath to CheckPointReset
        /// when the BACKCHECKPOINT animation finishes.
        /// </summary>
        public bool m_isDying;
        public Vector2 m_RespawnPosition;
        /// <summary>
        /// Milliseconds spent off the ground, back to 0 on any grounded frame.
        /// </summary>
        public int m_fallTimer;
        /// <summary>
        /// m_jumpCount equal to this value means no jump has been used yet; landing and checkpoint
        /// resets restore it.
        /// </summary>
        public int m_iNbJumpMax = 2;
        public bool m_NoobMode = false;
        /// <summary>
        /// Set true at the end of every update; if it is false when a vision switch is requested,
        /// the "Wrong" sound plays instead.
        /// </summary>
        public bool m_CanSwitch;
        /// <summary>
        /// Milliseconds since quitGround reset it; contact-based grounding is copied into
        /// m_onGround only once this passes 100.
        /// </summary>
        public float m_FlyingDelay;
        /// <summary>
        /// Cleared every frame before the state machine runs, then read by the air control in
        /// ControlerUpdate.
        /// </summary>
        public bool falling;
        protected ControlerManager m_controlerManager;
        protected GameCamera Camera;
        /// <summary>
        /// Null while no run dust is playing, which lets update start exactly one instance.
        /// </summary>
        public ParticleGameSystem m_runParticleSystem;
        public ParticleGameSystem m_glideParticleSystem;
        public ParticleGameSystem m_SpecialParticules;
        /// <summary>
        /// Countdown in milliseconds for DebugUpdate's spawner; refilled to 125 on each spawn.
        /// </summary>
        public float respawntime;
        private bool bm;
        public bool isActive
        {
            get { return bm; }
            set { bm = value; }
        }
        /// <summary>
        /// Milliseconds spent in GLIDE; reset to 0 on any non-glide frame and reported by
        /// stopGlide.
        /// </summary>
        private int glideTime = 0;
        /// <summary>
        /// Static, so it is shared by every player; it scales ground forces and the air speed
        /// target.
        /// </summary>
        public static float MAX_SPEED = 4f;
        /// <summary>
        /// Air and slide horizontal speed is clamped to plus or minus (this + 2), which is 4.5 with
        /// the default.
        /// </summary>
        public static float MAX_SPEED_JUMP = 2.5f;
        /// <summary>
        /// Reset to 0 at the start of every update.
        /// </summary>
        public int m_singSlot;
        /// <summary>
        /// Handle of the looping walk sound; null when it is not playing.
        /// </summary>
        protected Fmod.net.Event footSteps;

        /// <summary>
        /// Leaves the player inactive with a full jump count and a weight of 2; the body is made
        /// later by intialise.
        /// </summary>
        public Player(PhysicObject po, LevelContainer l, ControlerManager controler, GameCamera gc)
            : base(po, l)
        {
            Camera = gc;
            m_controlerManager = controler;
            isActive = false;

            m_jumpCount = m_iNbJumpMax;
            po.m_oWeight = 2f;
            DrawPos = gameposition;
            m_CanSwitch = true;
            m_renderToTexture = false;
        }

        /// <summary>
        /// Creates the state machine and a circular body whose radius is half the 82-pixel
        /// primitive height. The body is dynamic only when po.m_canMove is set; otherwise it is
        /// static with zero density. The body's user data ends up as a playerContactSolver typed
        /// HERO.
        /// </summary>
        public override void intialise()
        {
            m_myMachine = new stateMachine(this, m_controlerManager);
            float density = 1;

            BodyDef bodyDef = new BodyDef();
            if (po.m_canMove)
            {
                bodyDef.type = BodyType.DYNAMIC;
                density = 1.0f;
            }
            else
            {
                bodyDef.type = BodyType.STATIC;
                density = 0.0f;
            }
            m_body = PhysicEngine.CreateBody(bodyDef);
            // Sleeping is off, so the body keeps stepping and reporting contacts even while it
            // stands still.
            m_body.AllowSleeping(false);


            Vector2 translation = Vector2.Zero;
            if (po.sprite != null)
            {
                translation = new Vector2(po.sprite.Width, po.sprite.Height) / 2;
            }


            Vector2 newPos = GetDrawdecalage();
            Vector2 diffTranslate = -(newPos - translation);

            CircleShape circle = new CircleShape();
            // Pixels to physics units: 82 / (2 * BOX2D_SPEED_RATIO), so a ratio of 100 gives a
            // radius of 0.41.
            circle._radius = GetPrimitive().Height / (2.0f * Constants.BOX2D_SPEED_RATIO);
            m_fixture = m_body.CreateFixture(circle, density);

            m_fixture.SetRestitution(0);
            m_fixture._userData = new fixtureUserData();
            m_fixture._filter.categoryBits = (UInt16)ToMapEditor.Selectable.FilterMask.F_PLAYER;
            m_fixture._filter.maskBits = (UInt16)ToMapEditor.Selectable.FilterMask.F_ALL;
            // SetMassData overrides the density-derived mass, so the player always weighs 2
            // whatever its fixture size.
            MassData m = new MassData();
            m.mass = 2;
            m_body.SetMassData(ref m);

            cSolver = new gameobjectContactSolver(this, LevelLoader.GameContext);
            cSolver.m_type = ToMapEditor.Selectable.COLLID_WITH.OBJECT;

            m_body._userData = cSolver;
            m_contactEnable = true;

            m_rotateCenter = Vector2.Zero;
            if (po.sprite != null)
                m_rotateCenter = new Vector2(po.sprite.Width, po.sprite.Height);


            m_restitutionEnable = m_contactEnable;

            // This solver replaces the gameobjectContactSolver on the body; its type is set to
            // HERO at the end.
            cSolver = new playerContactSolver(this, LevelLoader.GameContext);
            m_body._userData = cSolver;
            po.ToRemove = false;


            // The rotation pivot is the collision box centre, measured from gameposition.
            m_rotateCenter = new Vector2(GetCenterPosition().X - gameposition.X,
                                         GetCenterPosition().Y - gameposition.Y);
            cSolver.m_type = COLLID_WITH.HERO;
        }

        /// <summary>
        /// Puts the player back into a fresh, controllable state for a new level: idle, dynamic,
        /// unrotated, with no checkpoint and vulnerable. It is left invisible, so update skips
        /// ControlerUpdate until something makes it visible.
        /// </summary>
        public void resetPlayer()
        {
            m_teleportAt = Vector2.Zero;
            m_onRope = false;
            po.m_State = PlayerStates.IDLE;
            m_body._type = BodyType.DYNAMIC;
            // ResetMassData recomputes the centre and inertia from the fixture; reading them back
            // and then forcing the mass to 2 keeps those values but restores the fixed weight.
            m_body.ResetMassData();

            MassData m = new MassData();
            m_body.GetMassData(ref m);
            m.mass = 2;
            m_body.SetMassData(ref m);

            m_noFlip = false;
            po.m_canMove = true;
            m_visible = false;
            angle = 0;

            m_currentCheckpoint = null;
            m_vulnerable = true;
            m_freezeControl = -1;
            // The level's end took the player's contacts away (EndLevelTrigger, toSpecificLevel); the new level gives them back.
            cSolver.m_collidWith = COLLID_WITH.AUDIO_ZONE | COLLID_WITH.HAZARD | COLLID_WITH.HERO_ZONE | COLLID_WITH.OBJECT | COLLID_WITH.OBJECTIF | COLLID_WITH.PASSE;
        }

        /// <summary>
        /// On resume, any action in progress drops to IDLE, except the respawn and going-up
        /// sequences, which must run to their end.
        /// </summary>
        public virtual void onPause(bool pause)
        {
            if (!pause)
            {
                if (po.m_State != PlayerStates.BACKCHECKPOINT && po.m_State != PlayerStates.TOGOINGUP)
                {
                    po.m_State = PlayerStates.IDLE;
                }
            }
        }

        /// <summary>
        /// Per-frame player step. The order matters: contact results are consumed and cleared
        /// before base.update and the state machine run, and input is applied last.
        /// </summary>
        public override void update(GameTime dt)
        {
            m_singSlot = 0;

            // When crushed, onHit has already started the death sequence, so the rest of the frame
            // is skipped.
            if (checkCrush())
                return;

            // Speed is held as the body velocity times BOX2D_SPEED_RATIO divided by 100.
            speed = m_body.GetLinearVelocity() * Constants.BOX2D_SPEED_RATIO / 100.0f;

            if (m_WallNormal != Vector2.Zero)
                m_WallNormal = Vector2.Normalize(m_WallNormal);
            else
            {
                // With no wall contact this frame, the tilt returns to 0, except in states that
                // set their own angle.
                if (po.m_State != PlayerStates.WALLGRAB &&
                    po.m_State != PlayerStates.DIVE &&
                    po.m_State != PlayerStates.TOGOINGUP)
                {
                    bool b = !(this is Nyls) ||
                        (po.m_State != PlayerStates.GLIDEDOWN && po.m_State != PlayerStates.SPECIAL);
                    if (b)
                    {
                        angle = 0;
                    }
                }
            }
            if (!(this is Lyft) || po.m_State != PlayerStates.SPECIAL)
            {
                // Zero friction by default lets the circle slide along walls; on a ground-like
                // normal (Y above m_normalLimit, the same test checkCrush uses) friction is set to
                // 2.
                m_fixture.SetFriction(0);
                if (m_WallNormal.Y > Constants.m_normalLimit)
                {
                    m_fixture.SetFriction(2);
                }
            }

            // When standing with jump not pressed and no jump used, horizontal speed is zeroed so
            // the player does not drift; ControlerUpdate adds this frame's walking force
            // afterwards.
            if (m_groundCollidDeteced && po.m_State !=
                PlayerStates.SLIDE)
            {
                // Precedence makes this: (neither Lyft nor Ywok, or not in SPECIAL) and not wall
                // grabbing.
                if ((!(this is Lyft) && !(this is Ywok) || po.m_State != PlayerStates.SPECIAL) &&
                    po.m_State != PlayerStates.WALLGRAB)
                {
                    if (!m_controlerManager.JumpPressed && m_jumpCount == m_iNbJumpMax)
                    {
                        speed = new Vector2(0f, speed.Y);
                    }
                }
            }

            m_FlyingDelay += dt.ElapsedGameTime.Milliseconds;

            // After leaving the ground, the contact flag is ignored for 100 ms, so the take-off
            // frame's lingering contact does not ground the player again.
            if (m_FlyingDelay > 100 &&
                (!(this is Ywok) || po.m_State != PlayerStates.SPECIAL) &&
                po.m_State != PlayerStates.TOGOINGUP)
            {
                m_onGround = m_groundCollidDeteced;
            }
            // Cleared so the contact callbacks must report ground again during the next physics
            // step.
            m_groundCollidDeteced = false;

            // During dialog only the base update runs: no input, camera, state machine or
            // checkpoint handling.
            if (po.m_State == PlayerStates.DIALOG)
            {
                stopWalkSound();
                base.update(dt);
                return;
            }


            if (isOnGround())
            {
                m_fallTimer = 0;
            }
            else
            {
                m_fallTimer += dt.ElapsedGameTime.Milliseconds;
            }

            if (po.m_State == PlayerStates.GLIDE)
            {
                glideTime += dt.ElapsedGameTime.Milliseconds;

                Vector2 pos = m_body.GetWorldCenter();

                stopWalkSound();

                Vector2 s = speed;
                // Gliding caps vertical speed at 0.4 either way; for example, -1.2 becomes -0.4.
                s.Y = MathHelper.Clamp(s.Y, -0.4f, 0.4f);
                speed = s;
            }
            else
            {
                glideTime = 0;
            }

            // Run dust appears once per walk, at the feet (half the primitive height, 41 px, below
            // the centre), and only on a near-full stick push of more than 0.9.
            if (m_isWalking && m_onGround && Math.Abs(m_controlerManager.Move.X) > 0.9)
            {
                if (po.m_State != PlayerStates.TOHANG
                    && po.m_State != PlayerStates.CLIMB
                    && m_runParticleSystem == null)
                {
                    Vector2 decalage = GetCenterPosition() - gameposition;
                    m_runParticleSystem = ParticleManager.PlayParticle("puff_flyn_02", new Vector2(decalage.X, decalage.Y + GetPrimitive().Height / 2), this);
                }

                // Footsteps start only on the transition into walking, so the loop is not
                // restarted each frame.
                if (!m_wasWalking)
                {
                    playFootSteps();
                }
            }

            // On the transition out of walking, the dust is killed and the footstep loop stopped.
            if (m_wasWalking && !m_isWalking)
            {
                if (m_runParticleSystem != null)
                    ParticleManager.forceKillParticle(m_runParticleSystem);
                m_runParticleSystem = null;
                stopWalkSound();
            }

            base.update(dt);

            if (m_groundNormal.Y > 0.9f
                && (!(this is Lyft) || po.m_State != PlayerStates.SPECIAL)
                && (!(this is Nyls) || po.m_State != PlayerStates.GLIDEDOWN)
                && (po.m_State != PlayerStates.DIVE && po.m_State != PlayerStates.WALLGRAB)
                && po.m_State != PlayerStates.TOGOINGUP
                )
            {
                // Only the normal's X part matters: for a slope normal of (0.2, 0.98), angle =
                // asin(-0.2), about -0.201 rad.
                float nx = Vector2.Dot(m_groundNormal, Vector2.UnitY);
                float ny = Vector2.Dot(m_groundNormal, Vector2.UnitX);
                angle = (float)Math.Asin(-ny);
            }
            else
            {
                // Off flat-enough ground, run dust is always removed. A ground-like wall contact
                // while not moving upward (speed.Y at least 0) counts as landing and refills the
                // jump.
                ParticleManager.forceKillParticle(m_runParticleSystem);
                m_runParticleSystem = null;
                bool b = m_WallNormal.Y > Constants.m_normalLimit
                    && speed.Y >= 0
                    && po.m_State != PlayerStates.TOGOINGUP
                    && po.m_State != PlayerStates.SLIDE
                    && po.m_State != PlayerStates.INTUBE
                    ;
                if (b)
                {
                    resetJump();
                }
            }



            // Reset before the state machine, which may set it during this frame.
            falling = false;

            // The returned flag ends the BACKCHECKPOINT, TOHANG and BACKFROMHANG sequences below.
            bool machineFinished = m_myMachine.update();

            Camera.SetViewportPosition(GetCenterPosition());

            // Leaving the camera's maximum movement area counts as a death and respawns at once.
            if (!GetPrimitive().Intersects(Camera.ViewportMaxMove))
            {
                CheckPointReset(true);
            }

            // Crossing the garbage line kills the player, except while the respawn is already
            // under way.
            if (GetPrimitive().Y > LevelLoader.garbagePosition.Y - LevelLoader.garbageSize.Y)
            {
                if (po.m_State != PlayerStates.BACKCHECKPOINT)
                {
                    onHit();
                }
            }

            // Inside a checkpoint tube the player is held still and only CheckpointUpdate reads
            // input; the rest of the frame is skipped.
            if (po.m_State == PlayerStates.INTUBE)
            {
                speed = Vector2.Zero;
                updateView();
                CheckpointUpdate();
                return;
            }

            if (po.m_State == PlayerStates.INCHECKPOINT)
            {
                // Counts down the 300 ms set on exit from a tube; at 16 ms frames, control returns
                // after about 19 frames.
                FreezeControl -= dt.ElapsedGameTime.Milliseconds;
                if (FreezeControl < 0)
                {
                    po.m_State = PlayerStates.IDLE;
                }
            }

            // The respawn happens only after the death or back animation finishes; m_isDying tells
            // CheckPointReset which of the two it was.
            if (po.m_State == PlayerStates.BACKCHECKPOINT && machineFinished)
            {
                CheckPointReset(m_isDying);
            }

            if (po.m_State == PlayerStates.TOHANG && machineFinished)
            {
                Vector2 pos = m_body.Position;
                po.m_canMove = true;

                // When the hang animation finishes, the body moves by the primitive height plus 10
                // (92 px) in Y, and gameposition is re-derived from the body so drawing matches
                // physics.
                m_body.Position = new Vector2(pos.X, pos.Y + (GetPrimitive().Height + 10) / Constants.BOX2D_SPEED_RATIO);
                m_myMachine.playVisionAnimation("creeper_static", true);
                po.m_State = PlayerStates.CLIMB;
                gameposition = (m_body.Position) * Constants.BOX2D_SPEED_RATIO - GetDrawdecalage();


            }
            if (po.m_State == PlayerStates.BACKFROMHANG && machineFinished)
            {
                po.m_State = PlayerStates.IDLE;
                po.m_canMove = true;
                m_disableRopeCollision = false;
            }

            if (po.m_State == PlayerStates.CLIMB)
            {
                angle = 0;

            }

            updateView();

            // Input is ignored while the player is invisible, for example after a fresh
            // resetPlayer.
            if (m_visible)
                ControlerUpdate();

            m_CanSwitch = true;
            // Cleared so that only contacts from the next step set a wall normal.
            m_WallNormal = Vector2.Zero;

            if (LevelLoader.GameContext.tracing && LevelLoader.GameContext.DebugMode)
            {
                DebugUpdate(dt);
            }

            // While climbing, a constant force of -700 on Y is applied every frame.
            if (po.m_State == PlayerStates.CLIMB)
                applyForce(new Vector2(0, -700));

        }
        /// <summary>
        /// Alert if there is a contact waith presumed 2 wall of the same entity
        /// this mean the player ended between two wall and surfing on it
        /// </summary>
        private bool checkCrush()
        {
            // Ground normal is rebuilt as the mean of this step's ground-like normals; for
            // example, (0.1, 0.9) and (-0.1, 0.9) give (0, 0.9).
            Vector2 bidon = Vector2.Zero;
            m_groundNormal = Vector2.Zero;

            int nbGroundNormal = 0;
            bool ret = false;
            for (int i = 0; i < m_normalList.Count; i++)
            {
                if (m_normalList[i].Y > Constants.m_normalLimit)
                {
                    nbGroundNormal++;
                    m_groundNormal += m_normalList[i];
                }
                for (int j = i + 1; j < m_normalList.Count; j++)
                {
                    // Two nearly opposite normals, such as (1, 0) and (-0.98, 0) with a sum length
                    // of 0.02, mean the player is pinched by an object. Later matches in the same
                    // frame reach onHit, but it returns early because the state is already
                    // BACKCHECKPOINT.
                    if ((m_normalList[i] + m_normalList[j]).Length() < 0.1f &&
                        po.m_State != PlayerStates.TOGOINGUP && po.m_State != PlayerStates.WALLGRAB &&
                        po.m_State != PlayerStates.DIVE &&
                        m_collideWithObject)
                    {
                        onHit();
                        ret = true;
                    }
                }
            }

            if (nbGroundNormal != 0)
                m_groundNormal /= nbGroundNormal;

            // Both the object flag and the normal list are per-step data, so they are emptied for
            // the next physics step.
            m_collideWithObject = false;
            m_normalList.Clear();

            return ret;
        }

        protected virtual void playFootSteps()
        {
            // Stops any previous loop first, so at most one footstep sound is tracked in
            // footSteps.
            AudioEngine.StopFx(footSteps);
            footSteps = AudioEngine.PlayFx("Flyn_normal", "Flyn_walk", false);
        }

        protected virtual void stopWalkSound()
        {
            if (footSteps != null)
            {
                AudioEngine.StopFx(footSteps);
                footSteps = null;
            }
            // Clearing both walking flags makes the next walk count as a fresh start, so its
            // footsteps play again.
            m_wasWalking = m_isWalking = false;
        }

        public void updateView()
        {
            // Copies the current vision into OldVision once a change has been seen.
            if (LevelLoader.GameContext.OldVision != LevelLoader.GameContext.vision)
            {
                LevelLoader.GameContext.OldVision = LevelLoader.GameContext.vision;
            }
        }
        /// <summary>
        /// Debug spawner: every 125 ms, it drops an object at the player's position and then
        /// shrinks its box to 8x8, offset a quarter of the collision box from the centre.
        /// </summary>
        public void DebugUpdate(GameTime dt)
        {
            respawntime -= dt.ElapsedGameTime.Milliseconds;
            if (respawntime < 0)
            {
                respawntime = 125;
                PhysicObject p;

                p = LevelLoader.createPhysicObject(new Rectangle((int)this.gameposition.X, (int)this.gameposition.Y,
                    32, 32), "noname");

                persistantActor po = new persistantActor(p, LevelLoader);

                LevelLoader.AddObject(po, 0);

                po.po.primitive = new Rectangle((int)(GetCenterPosition().X + GetPrimitive().Width / 4), (int)(GetCenterPosition().Y + GetPrimitive().Height / 4), 8, 8);
                po.po.m_canMove = true;
            }
        }

        public override void stopStateSounds()
        {
            AudioEngine.StopFx("Flyn_normal", "Flyn_speak_long");
            stopWalkSound();
            base.stopStateSounds();
        }

        /// <summary>
        /// Collision box of a fixed 66x82, centred horizontally on the sprite and placed so the
        /// sprite's centre sits three quarters down the box. For example, a 128x128 sprite at (0,0)
        /// gives (31, 3, 66, 82), because 64 - 33 = 31 and 64 - 61 = 3. Climbing lowers it by 41 +
        /// 5 = 46.
        /// </summary>
        public override Rectangle GetPrimitive()
        {
            Rectangle r = new Rectangle((int)gameposition.X, (int)gameposition.Y, po.sprite.Width, po.sprite.Height);
            r.Height = 82;
            r.Width = 66;

            r.Y += po.sprite.Height / 2 - (r.Height * 3) / 4;
            if (po.m_direction == Direction.Right)
            {
                r.X += po.sprite.Width / 2 - (r.Width / 2);
            }
            else
            {
                r.X += (po.sprite.Width / 2) - (r.Width / 2);
            }

            if (po.m_State == PlayerStates.CLIMB)
            {
                r.Y += (r.Height / 2) + 5;
            }

            return r;
        }

        public override void WallCollid()
        {
            // Wall hits are ignored entirely while grounded, including the base handling.
            if (isOnGround())
                return;

            if ((!(this is Ywok) || po.m_State != PlayerStates.SPECIAL))
            {
                // Lyft in SPECIAL stops horizontally against a wall and is marked as on the wall.
                if ((this is Lyft) && po.m_State == PlayerStates.SPECIAL)
                {
                    Vector2 speed = this.speed;
                    speed.X = 0f;
                    this.speed = speed;

                    m_IsOnWall = true;
                }
            }
            base.WallCollid();


        }

        public override void Draw(RenderManager rm)
        {
            // When hidden or off-screen, nothing is drawn, but the render manager is still
            // initialised and its sampler state reset.
            if (IsInFrustrum(rm) && m_visible)
                gfxDraw(rm);
            else
            {
                rm.InitializeDraw();
                rm.ResetSamplerState();
            }
        }

        /// <summary>
        /// Tube input, called each frame while the state is INTUBE. It reads m_currentCheckpoint
        /// without a null test, so a checkpoint must be set before that state is entered.
        /// </summary>
        public virtual void CheckpointUpdate()
        {
            stopWalkSound();

            if (m_controlerManager.SwitchVision && FreezeControl < 0)
            {
                LevelLoader.switchVision();
            }

            if (m_controlerManager.JumpPressed && FreezeControl < 0)
            {
                // Jump exits only in a direction whose length exceeds 0.9.
                OutCheckPoint op = m_currentCheckpoint.GetBestMatchOut();
                Vector2 bestmatch = op.matchOut;

                if (bestmatch.Length() > 0.9)
                {
                    if (LevelLoader.isChallenge)
                    {
                        LevelLoader.GameContext.setParameter("tension", 1.0f);
                    }

                    onLeaveGround();
                    {
                        m_IsColliding = 0;
                        m_onGround = false;

                        // Friction is zeroed on the body's first fixture so the launch is not
                        // slowed by the tube contact.
                        m_body._fixtureList._friction = 0;

                        speed = Vector2.Zero;
                        po.m_canMove = true;
                        m_body._type = BodyType.DYNAMIC;
                        speed = Vector2.Zero;
                        // Subtracting the accumulated force cancels it, so the launch is exactly
                        // 700 along the exit direction.
                        applyForce(-m_body._force + bestmatch * 700);

                        // Both the checkpoint and the player freeze for 300 ms, and INCHECKPOINT
                        // makes update count the player's freeze down.
                        m_currentCheckpoint.FreezeControl = 300;
                        po.m_State = PlayerStates.INCHECKPOINT;
                        FreezeControl = 300;
                        m_currentCheckpoint.m_onCollid = false;

                        m_vulnerable = true;
                        m_visible = true;


                        m_myMachine.checkpointOutAnim(bestmatch);
                        AudioEngine.PlayFx("Flyn_normal", "Flyn_courant_out", false);
                        LevelLoader.switchCaretaker(op.m_careTakerId);

                        Vector2 decalage = GetCenterPosition() - gameposition;
                        // The exit particle name is built from the caretaker's player name, at the
                        // player's centre and rotated to the exit direction.
                        ParticleManager.PlayParticle("check_" + PhysicEngine.getPlayerNameFromId(op.m_careTakerId) + "_out", decalage, this, FlynTools.getAngleFromVector(bestmatch));
                    }
                }

            }
        }

        /// <summary>
        /// Hook for subclasses; empty here.
        /// </summary>
        public virtual void onSwitch()
        {
        }


        /// <summary>
        /// Converts controller input into movement for the current state: direct speed while
        /// diving, anti-gravity plus stick force while wall grabbing, and otherwise ground forces
        /// or blended air speed. Rope, back-button and short-hop handling follow. Returns early
        /// with no input when the player cannot move, is going up, is frozen, or is in some rope
        /// transitions.
        /// </summary>
        public virtual void ControlerUpdate()
        {
            Vector2 pos;
            pos = m_body.GetWorldCenter();

            if (!po.m_canMove)
                return;
            if (m_controlerManager.SwitchVision)
            {
                if (m_CanSwitch)
                {

                    // Flyn cannot switch vision while holding special jump; it gets the "Wrong"
                    // sound instead.
                    if (!(this is Flyn) || !m_controlerManager.SpecialJumpDown)
                    {
                        LevelLoader.switchVision();
                    }
                    else
                    {
                        AudioEngine.PlayFx("Environnement", "Wrong", false);
                    }
                }
                else
                {
                    AudioEngine.PlayFx("Environnement", "Wrong", false);
                }
            }

            if (po.m_State == PlayerStates.TOGOINGUP)
                return;

            Vector2 tmpSpeed;
            Vector2 normalizedSpeed;
            if (po.m_State == PlayerStates.DIVE)
            {
                m_noFlip = true;

                // While diving, stick input is flipped on Y into world direction, scaled by 5,
                // with a constant 2.5 upward (negative Y is up). With no input the dive rises
                // straight up, angle -1.57 rad, as the stick's angle gives for that direction.
                speed = m_controlerManager.Move * 5 * new Vector2(1, -1) - new Vector2(0, 2.5f);

                normalizedSpeed = Vector2.Normalize(speed);
                if (m_controlerManager.Move != Vector2.Zero)
                    angle = FlynTools.getAngleFromVector(normalizedSpeed * new Vector2(1, -1));
                else
                    angle = -1.57f;
            }
            else if (po.m_State == PlayerStates.WALLGRAB)
            {
                /*wall grabbing*/

                m_noFlip = true;
                m_body._linearDamping = 2;
                // A force of minus the mass times gravity cancels gravity, so the player hangs on
                // the wall. The stick then adds force only while speed is below 4, and damping
                // slows the drift.
                m_body.ApplyForce(-m_body._mass * Vector2.UnitY * PhysicEngine.m_world.Gravity, m_body.GetWorldCenter());
                if (speed.Length() < 4)
                    m_body.ApplyForce(move() * new Vector2(1, -1) * 20, m_body.GetWorldCenter());

                // The angle follows the velocity only when it is large enough to give a steady
                // direction.
                if (speed.Length() > 0.02)
                {
                    normalizedSpeed = Vector2.Normalize(speed);
                    angle = FlynTools.getAngleFromVector(normalizedSpeed * new Vector2(1, -1));
                }
            }
            else
            {
                // Releasing jump while moving upward faster than 0.5 (negative Y is up) adds a
                // downward force of 100, which shortens the jump.
                if (!m_controlerManager.JumpDown &&
                   speed.Y < -0.5f && po.m_State != PlayerStates.WALLGRAB && po.m_State != PlayerStates.DIVE ||
                    m_jumpCount == m_iNbJumpMax && (speed.Y < 0 && m_jumpCount != m_iNbJumpMax))
                {
                    if ((!(this is Ywok) || po.m_State != PlayerStates.SPECIAL) && po.m_State != PlayerStates.CLIMB)
                    {
                        applyForce(new Vector2(0, 100));
                    }
                }

                if (GlideReleased() && po.m_State == PlayerStates.GLIDE)
                {
                    if ((this is Lyft) || (this is Ywok) || (this is Nyls))
                    {
                        if (po.m_State != PlayerStates.GLIDEDOWN && po.m_State != PlayerStates.SPECIAL)
                        {
                            stopGlide();
                        }
                    }
                    else
                        stopGlide();
                }

                // While frozen, no movement, rope, or back-button input is read.
                if (FreezeControl > 0)
                    return;

                Vector2 ca = m_controlerManager.Move;

                int playerHeight = GetPrimitive().Height;

                if (m_onGround)
                {
                    if (!(this is Lyft) || po.m_State != PlayerStates.SPECIAL)
                    {
                        if (!m_IsOnWall)
                        {
                            if (po.m_State == PlayerStates.SLIDE)
                            {
                                Vector2 du = speed;
                                du.X = ca.X * MAX_SPEED;
                                // Sliding adds the stick to the current speed: 3 + 1 * 4 = 7,
                                // clamped to 4.5.
                                du.X = MathHelper.Clamp(speed.X + du.X, -MAX_SPEED_JUMP - 2, MAX_SPEED_JUMP + 2);
                                speed = du;
                            }
                            else
                            {
                                float acc = 200;
                                // Walking force runs along the ground tangent (normal.Y,
                                // -normal.X), or straight horizontal on a rope, and only when the
                                // stick does not push into the wall. The response is cubic: stick
                                // 0.5 on flat ground gives mod = 0.125, so the force is 200 *
                                // 0.125 * 4 = 100; a full stick gives 800.
                                if (ca.X * m_WallNormal.X <= 0)
                                {
                                    Vector2 m_tang = new Vector2(m_groundNormal.Y, -m_groundNormal.X);
                                    if (m_onRope)
                                    {
                                        m_tang = new Vector2(1, 0);
                                    }
                                    float mod = Math.Abs(Vector2.Dot(ca * ca.X * ca.X, m_tang));

                                    applyForce(acc * Math.Sign(ca.X) * m_tang * mod * MAX_SPEED);
                                }
                                else if (Math.Abs(m_WallNormal.X) <= Math.Abs(m_WallNormal.Y)
                                     && m_WallNormal.Y >= 0.5f
                                     || po.m_State == PlayerStates.CLIMB)
                                {
                                    if (!(this is Nyls) || po.m_State != PlayerStates.GLIDEDOWN)
                                    {
                                        if (po.m_State == PlayerStates.CLIMB)
                                        {
                                            applyForce(new Vector2(acc, 0) * ca * ca * ca * MAX_SPEED);
                                        }
                                        else
                                        {
                                            applyForce(new Vector2(acc * (2 - m_WallNormal.Y), 0) * ca * ca * ca * MAX_SPEED);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Vector2 tmp = speed;
                            tmp.X = 0f;
                            speed = tmp;

                            // Against a wall, the force shrinks as the stick lines up with the
                            // wall normal, down to 20% when they are parallel, and it applies only
                            // when the stick does not push into the wall.
                            float mul = 1f - Math.Abs(Vector2.Dot(ca, m_WallNormal) * 0.8f);

                            if (ca.X * m_WallNormal.X <= 0f)
                            {
                                applyForce(new Vector2(200, 0) * ca * MAX_SPEED * mul);
                            }
                        }
                    }
                    // Set to 1 on every grounded frame.
                    m_oSpeedLimit = 1f;
                }
                else
                {
                    if (this is Ywok && po.m_State == PlayerStates.SPECIAL)
                    {
                        tmpSpeed = speed;
                        // Ywok in SPECIAL steers gently in the air, adding at most 0.2 per frame
                        // at full stick.
                        tmpSpeed += ca.X * MAX_SPEED * 0.05f * Vector2.UnitX;
                        tmpSpeed.X = MathHelper.Clamp(tmpSpeed.X, -MAX_SPEED_JUMP - 2, MAX_SPEED_JUMP + 2);

                        speed = tmpSpeed;
                    }
                    else
                    {
                        tmpSpeed = speed;
                        // Air speed moves 10% of the way toward stick * MAX_SPEED each frame: from
                        // 0 at full stick it goes to 0.4, then 0.76, and settles at 4, inside the
                        // 4.5 clamp.
                        float x = ca.X * (MAX_SPEED) + 9.0f * tmpSpeed.X;
                        if (m_WallNormal.Y > 0 && (po.m_State == PlayerStates.GLIDE || falling))
                        {
                            // Gliding or falling against a surface while steering toward its
                            // normal's side drops the target to 0, so horizontal speed becomes 0.
                            if (m_WallNormal.X * ca.X > 0)
                            {
                                x = 0;
                            }
                        }

                        x /= 10.0f;
                        tmpSpeed.X = x;
                        tmpSpeed.X = MathHelper.Clamp(tmpSpeed.X, -MAX_SPEED_JUMP - 2, MAX_SPEED_JUMP + 2);

                        // The blended speed is written only while gliding or when the wall contact
                        // is not ground-like.
                        if (po.m_State == PlayerStates.GLIDE || m_WallNormal.Y <= Constants.m_normalLimit)
                            speed = tmpSpeed;
                    }
                }

                float Y = m_controlerManager.Move.Y;

                if (po.m_State == PlayerStates.CLIMB || po.m_State == PlayerStates.TOHANG)
                {
                    Rectangle prim = GetPrimitive();


                    // Pressing down while climbing drops off the rope into IDLE, with gameposition
                    // re-synced from the body.
                    if (po.m_State == PlayerStates.CLIMB && m_controlerManager.DownJustPressed)
                    {
                        po.m_State = PlayerStates.IDLE;
                        m_myMachine.backFromHangAnim();

                        gameposition = (m_body.Position) * Constants.BOX2D_SPEED_RATIO - GetDrawdecalage();
                        killAllStateParticles();
                        playSpecialParticle();
                        m_onRope = false;
                        m_onGround = false;
                    }
                    if (m_controlerManager.Move.Y > 0.7f && po.m_State == PlayerStates.CLIMB)
                    {
                        Vector2 worldPos = m_body.Position;

                        // Before climbing back up, the area one primitive height (82 px) toward
                        // negative Y must be free. If it is not, the rest of the input is skipped
                        // for this frame.
                        Vector2 checkIfAvailablePosition = new Vector2(worldPos.X, worldPos.Y - GetPrimitive().Height / Constants.BOX2D_SPEED_RATIO);

                        if (PhysicEngine.IsAvailableArea(m_body, checkIfAvailablePosition))
                        {
                            AudioEngine.PlayFx("Flyn_normal", "Flyn_corde", false);
                            setState(PlayerStates.BACKFROMHANG);

                            po.m_canMove = false;
                            killAllStateParticles();
                            playSpecialParticle();

                            worldPos = m_body.Position;
                            // The body is moved by the primitive height plus 20 (102 px), and the
                            // state machine plays the return animation, which ends in BACKFROMHANG
                            // handling in update.
                            m_body.Position = new Vector2(worldPos.X, worldPos.Y - (GetPrimitive().Height + 20) / Constants.BOX2D_SPEED_RATIO);

                            gameposition = (m_body.Position) * Constants.BOX2D_SPEED_RATIO - GetDrawdecalage();
                            m_myMachine.backFromHangAnim();
                        }
                        else
                        {
                            return;
                        }
                    }
                }


                if (m_controlerManager.DownJustPressed &&
                    po.m_State != PlayerStates.CLIMB && po.m_State != PlayerStates.TOHANG &&
                    po.m_State != PlayerStates.BACKFROMHANG && po.m_State != PlayerStates.FALLING)
                {
                    // Pressing down while standing on a rope starts hanging under it, if the area
                    // one primitive height toward positive Y is free. The state is CLIMB while
                    // particles are swapped and IDLE before the area test. Either way, the rest of
                    // the input is skipped this frame.
                    if (isOnGround() && m_onRope)
                    {

                        speed = Vector2.Zero;
                        m_disableRopeCollision = true;
                        po.m_State = PlayerStates.CLIMB;
                        Rectangle prim = GetPrimitive();

                        killAllStateParticles();
                        playSpecialParticle();
                        po.m_State = PlayerStates.IDLE;
                        Vector2 worldPos = m_body.GetWorldCenter();

                        Vector2 checkIfAvailablePosition = new Vector2(worldPos.X, worldPos.Y + GetPrimitive().Height / Constants.BOX2D_SPEED_RATIO);

                        if (PhysicEngine.IsAvailableArea(m_body, checkIfAvailablePosition))
                        {
                            AudioEngine.PlayFx("Flyn_normal", "Flyn_corde", false);
                            setState(PlayerStates.TOHANG);

                            po.m_canMove = false;
                            m_myMachine.toHangAnim();
                            m_disableRopeCollision = false;
                            // Rope height is the ground position plus the 82-px primitive height.
                            m_ropePosition = m_groundPosition + GetPrimitive().Height;

                            worldPos = m_body.Position;
                            Vector2 np = new Vector2(worldPos.X, worldPos.Y);
                            return;
                        }
                        return;
                    }
                }

                if (m_controlerManager.JumpReleased)
                {
                    if (!(this is Nyls) || po.m_State != PlayerStates.GLIDEDOWN)
                    {
                        angle = 0;
                    }
                }

                // The back button needs a checkpoint and is disabled in the level whose id is 1.
                if (m_controlerManager.BackPressed && m_currentCheckpoint != null && LevelLoader.m_levelId != 1)
                {
                    onBackToCheckpoint();
                }

                if (m_controlerManager.DebugMode && LevelLoader.GameContext.DebugMode)
                {

                }
            }
        }

        /// <summary>
        /// Voluntary respawn. It is not a death, so m_isDying is cleared and CheckPointReset will
        /// receive onDeath false. Collisions are turned off during the animation and restored by
        /// CheckPointReset.
        /// </summary>
        private void onBackToCheckpoint()
        {
            if (m_currentCheckpoint != null)
            {
                LevelLoader.modifieSteamStats("backCount", 1);
                m_isDying = false;
                po.m_State = PlayerStates.BACKCHECKPOINT;
                AudioEngine.PlayFx("Flyn_normal", "Flyn_back_button", false);
                m_myMachine.playBackToCheckPointAnim();
                po.m_canMove = false;
                speed = Vector2.Zero;
                FreezeControl = 1000;
                Vector2 decalage = GetCenterPosition() - gameposition;

                ParticleManager.PlayParticle(
                    po.name + "_back_start"
                    , decalage, this);

                cSolver.m_Restitution = COLLID_WITH.NONE;
                cSolver.m_collidWith = COLLID_WITH.NONE;
                LevelLoader.PlayerPressBake();
            }
        }

        /// <summary>
        /// Restarts the 100 ms grace in update, during which ground contacts do not re-ground the
        /// player.
        /// </summary>
        public override void quitGround()
        {
            m_FlyingDelay = 0;
            if (!isOnGround() && po.m_State != PlayerStates.TOGOINGUP)
            {
                angle = 0;
            }
        }

        /// <summary>
        /// Landing logic. It is skipped when the contact is not ground-like, the player cannot
        /// move, or the state handles contact itself. Otherwise the jump count refills, glide
        /// states end, and landing effects play only when coming from the air after a jump, while
        /// visible and moving downward.
        /// </summary>
        public override void resetJump()
        {
            ParticleManager.forceKillParticle(m_glideParticleSystem);
            stopWalkSound();
            m_IsOnWall = false;
            if (m_WallNormal.Y < Constants.m_normalLimit || !po.m_canMove
                || po.m_State == PlayerStates.TOGOINGUP || po.m_State == PlayerStates.DIVE
                || po.m_State == PlayerStates.WALLGRAB || po.m_State == PlayerStates.CLIMB)
            {

            }
            else
            {
                if (!m_onGround
                    && po.m_State != PlayerStates.CLIMB
                    && po.m_State != PlayerStates.SLIDE
                    && m_visible
                    && m_jumpCount != m_iNbJumpMax
                    && speed.Y > -0
                    )
                {
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_Atterit", false);
                    speed = Vector2.Zero;
                    Vector2 decalage = GetCenterPosition() - gameposition;
                    // Landing dust appears at the feet, half the primitive height below the
                    // centre.
                    ParticleManager.PlayParticle("puff_flyn_01", new Vector2(decalage.X, decalage.Y + GetPrimitive().Height / 2), this);

                    m_myMachine.stopFallAnim();
                }

                if (po.m_State == PlayerStates.GLIDEDOWN)
                {
                    po.m_State = PlayerStates.IDLE;
                }
                if (po.m_State == PlayerStates.GLIDE)
                {
                    po.m_State = PlayerStates.IDLE;
                    stopGlide();
                }

                m_jumpCount = m_iNbJumpMax;
                m_disableRopeCollision = false;
                base.resetJump();
            }
        }

        private void stopGlide()
        {
            // Reports the accumulated glide milliseconds; update resets the counter once the state
            // leaves GLIDE.
            LevelLoader.modifieSteamStats("glideTime", glideTime);
            m_myMachine.stopGlidAnim();
        }
        public override void onHit()
        {
            // Repeated hits during a respawn, in a tube, or while going up are ignored.
            if (po.m_State == PlayerStates.BACKCHECKPOINT
                || po.m_State == PlayerStates.INTUBE
                || po.m_State == PlayerStates.TOGOINGUP)
            {
                return;
            }
            LevelLoader.challengeSpeed = 0;

            m_isDying = true;

            LevelLoader.PlayerDies();
            stopStateSounds();
            cSolver.m_Restitution = COLLID_WITH.NONE;
            // Only hazard contacts remain during the death animation.
            cSolver.m_collidWith = COLLID_WITH.HAZARD;
            // Both camera targets are pinned to the current position, so the camera stops where
            // the player died.
            Camera.TargetCinematic = Camera.Position;
            Camera.TargetGame = Camera.Position;
            Camera.State = CameraState.NORMAL;
            AudioEngine.PlayFx("Flyn_normal", "Flyn_death", false);
            speed = Vector2.Zero;
            FreezeControl = 1000;
            po.m_canMove = false;
            m_myMachine.hitAnim();

            Vector2 decalage = GetCenterPosition() - gameposition;
            // A death while climbing hides the player and places the particle one primitive height
            // lower.
            if (po.m_State == PlayerStates.CLIMB)
            {
                decalage.Y += GetPrimitive().Height;
                m_visible = false;
            }
            ParticleManager.PlayParticle(
                                       po.name + "_die",
                                       decalage, this);
            // BACKCHECKPOINT makes update call CheckPointReset(true) once the death animation
            // finishes.
            po.m_State = PlayerStates.BACKCHECKPOINT;
        }

        /// <summary>
        /// Stops the special, run and glide particles without clearing the handles.
        /// </summary>
        public override void killAllStateParticles()
        {
            ParticleManager.forceKillParticle(m_SpecialParticules);

            ParticleManager.forceKillParticle(m_runParticleSystem);
            ParticleManager.forceKillParticle(m_glideParticleSystem);
        }

        /// <summary>
        /// Hook for subclasses; empty here.
        /// </summary>
        public virtual void playSpecialParticle()
        {
        }

        /// <summary>
        /// Hook for subclasses; empty here.
        /// </summary>
        public virtual void playShortSing()
        {
        }

        /// <summary>
        /// Ends a death or back sequence. It restores the full restitution and collision masks,
        /// refills jumps, stops vibration and re-enables movement. With no checkpoint, it respawns
        /// visible and idle at m_RespawnPosition. Otherwise it teleports to the checkpoint centre,
        /// marks it collided, runs the base reset and the checkpoint script, and moves the camera
        /// there.
        /// </summary>
        public override void CheckPointReset(bool onDeath = false)
        {
            cSolver.m_Restitution = COLLID_WITH.AUDIO_ZONE | COLLID_WITH.HAZARD | COLLID_WITH.HERO_ZONE | COLLID_WITH.OBJECT | COLLID_WITH.OBJECTIF | COLLID_WITH.PASSE;
            cSolver.m_collidWith = COLLID_WITH.AUDIO_ZONE | COLLID_WITH.HAZARD | COLLID_WITH.HERO_ZONE | COLLID_WITH.OBJECT | COLLID_WITH.OBJECTIF | COLLID_WITH.PASSE;
            LevelLoader.onChallengeCheckpointReset();
            m_jumpCount = m_iNbJumpMax;
            killAllStateParticles();
            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

            po.m_canMove = true;
            if (m_currentCheckpoint == null)
            {
                this.setCenterPosition(m_RespawnPosition);
                ParticleManager.PlayParticle(
                po.name + "_back_end", m_RespawnPosition);
                m_visible = true;
                po.m_State = PlayerStates.IDLE;
            }
            else
            {
                SetTPPosition(m_currentCheckpoint.GetCenterPosition());
                m_currentCheckpoint.m_onCollid = true;
                Vector2 decalage = GetCenterPosition() - gameposition;

                ParticleManager.PlayParticle(
                                 po.name + "_back_end", decalage, this);

                base.CheckPointReset(onDeath);

                Camera.MvtSpeed = 200;
                // Camera targets use the checkpoint position with Y negated, at a move speed of
                // 200.
                Camera.TargetGame = m_currentCheckpoint.gameposition * new Vector2(1, -1);
                m_currentCheckpoint.runScript();
            }

            // In a challenge that was failed or ended by death, the garbage line is reset to 1440
            // pixels below the checkpoint (below the respawn point when there is none).
            if (LevelLoader.isChallenge && (!LevelLoader.challengeSucces || onDeath))
            {
                //automatic challenge

                float tmp = LevelLoader.garbagePosition.Y;
                Vector2 resetAt = m_currentCheckpoint == null ? m_RespawnPosition : this.m_currentCheckpoint.gameposition;
                float n = resetAt.Y + 1440;
                float t = resetAt.Y + Camera.Viewport.Height + 75;
                LevelLoader.garbagePosition.Y = n;

                // The challenge's scroll speed is also reset to 0.
                LevelLoader.challengeSpeed = 0;
            }
        }

        /// <summary>
        /// Thin pass-throughs to the ControlerManager, so callers read input through the player.
        /// </summary>
        public bool SpecialJumpDown()
        {
            return m_controlerManager.SpecialJumpDown;
        }
        public bool SpecialJumpReleased()
        {
            return m_controlerManager.SpecialJumpReleased;
        }
        public bool SpecialJumpPressed()
        {
            return m_controlerManager.SpecialJumpPressed;
        }
        public bool ShortSingPressed()
        {
            return m_controlerManager.ShortSingPressed;
        }
        public bool JumpPressed()
        {
            return m_controlerManager.JumpPressed;
        }
        public bool GlidePressed()
        {
            return m_controlerManager.GlidePressed;
        }

        public virtual bool GlideDown()
        {
            return m_controlerManager.GlideDown;
        }

        public virtual bool GlideReleased()
        {
            return m_controlerManager.GlideReleased;
        }

        public Vector2 move()
        {
            return m_controlerManager.Move;
        }

        public bool LeftJustPressed()
        {
            return m_controlerManager.LeftJustPressed;
        }

        public bool RightJustPressed()
        {
            return m_controlerManager.RightJustPressed;
        }

        /// <summary>
        /// Hook for subclasses; empty here.
        /// </summary>
        public virtual void onContact(Contact c)
        {

        }


        /// <summary>
        /// Null clears the checkpoint, which sends respawns to m_RespawnPosition and disables the
        /// back button.
        /// </summary>
        public void SetCheckPoint(CheckPoint check)
        {
            m_currentCheckpoint = check;
        }
    }
}
