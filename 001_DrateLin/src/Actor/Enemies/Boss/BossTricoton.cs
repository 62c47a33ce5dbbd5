/*
 * Drives a three-life boss as a state machine over a Box2D body, with every timer in milliseconds
 * counted down by the frame's elapsed time. Each update cancels gravity, syncs the sprite and
 * dispatches on m_state: BAD runs the attack pattern for the current life, COUNTER_ATTACK throws
 * boomerang cubes, STUN pauses, and BROKEN and BROKEN_END play the defeat. The level loader spawns
 * each projectile, slot and joint and finds world tags and slots by name. onHit only counts while
 * in COUNTER_ATTACK; each hit costs a life and swaps the smoke effect. The ChangePhase flag and
 * the shared timers carry decisions from one frame and state to the next.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using DrateLin.Engine.Script;
using DrateLin.Engine.ToMapParticule;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Enemies.Projectile;
using ScaleformNet;

namespace DrateLin.Actor.Enemies.Boss
{
    /// <summary>
    /// m_Object is a public field that the constructor never sets, so it must be assigned before
    /// intialise runs, which dereferences it first thing.
    /// </summary>
    class BossTricoton : GameObject
    {
        public B2GameObject m_Object;
        public List<cubeBoomerang> m_ActiveBoomerangList = new List<cubeBoomerang>();
        /// <summary>
        /// Starts at 4 rather than HITPERWAVE, so the very first side wave fires five shots (ids 4
        /// to 0) before SideWavehit with the default limit reports it complete.
        /// </summary>
        public int m_waveShootID = 4;
        public float m_shootingTime;
        /// <summary>
        /// Countdown timers hold int.MaxValue to mean "not armed": at roughly 2.1e9 ms they never
        /// reach zero during play unless other code sets them lower.
        /// </summary>
        public float m_SideWaveTimer = int.MaxValue;   //tire des projectile sur les cotes du boss
        public float m_UpperThrow = int.MaxValue;   //tire des projectiles
        public bool m_toLeft;
        public B2EditorJoin bossJoint;
        public B2EditorJoin worldJoint1;
        public B2EditorJoin worldJoint2;
        public float m_boulonTimer = 0;
        /// <summary>
        /// Interval for sendBoulon; the phase AI rewrites it (6000 in phase 1, 4000 in phase 3),
        /// and a third of it becomes the delay before the next side wave.
        /// </summary>
        public float m_boulonTimerRate = 3000;
        /// <summary>
        /// Reload delay shared by undersend, upperSend and BigUndersend, since all three are gated
        /// by and reset m_underTimer.
        /// </summary>
        public float m_underTimerRate = 750;
        public float m_underTimer = 0f;

        public float m_boomerangTimer = 0f;
        public float m_boomerangTimerRate = int.MaxValue;
        public float m_SideWaveTimerRate = int.MaxValue;
        /// <summary>
        /// Running counter that makes slot, boomerang and world-slot names unique; lookups with id
        /// - 1 reach the objects made under the previous value.
        /// </summary>
        public int m_currentBoomerangId;
        public float m_stunTimer = 0f;
        /// <summary>
        /// Remaining hits, 3 down to 0; it picks both the BAD-state AI phase and the counter-attack
        /// pattern.
        /// </summary>
        public int m_life;
        /// <summary>
        /// Used as the divisor in the side-wave angle formula, so it must never be zero; the wave
        /// fans are built around this value.
        /// </summary>
        public static  int HITPERWAVE = 3;  //ne pas modifier sa
        /// <summary>
        /// Either 1 or -1; SideWavehit flips it after each completed wave, so consecutive fans
        /// sweep in opposite directions.
        /// </summary>
        public int shootDirection = 1;
        
        //gestion des Phases
        public float phaseDuration = 20000;
        /// <summary>
        /// Counts down in both BAD and COUNTER_ATTACK; only the counter-attack state ends itself
        /// when it drops below zero.
        /// </summary>
        public float currentPhaseTiming = 20000;
        /// <summary>
        /// Set at the end of an AI phase and read at the start of the next BadStateUpdate, so the
        /// switch to counter-attack happens one frame later and is dropped if the level wing count
        /// is zero by then.
        /// </summary>
        public bool ChangePhase = false;     // va provoquer un changement de phase

        public BossState m_state = BossState.BAD;

        public ParticleGameSystem m_smokeTicule;

        public BossTricoton(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
        }

        /// <summary>
        /// Resets the boss to full life in BAD and disables the bossDraft object, which stays
        /// inactive until BrokenState reaches the arena center.
        /// </summary>
        public override void intialise()
        {
            ((Box2dObject)m_Object.po).Restitution_Type = COLLID_WITH.NONE;
            ((Box2dObject)m_Object.po).m_type = BODY_STRUCTURE_TYPE.COMPLEX;
            m_Object.intialise();
            LevelLoader.recreateBossTricotonBodies(m_Object, po.name);
            m_toLeft = true;
            m_currentBoomerangId = 0;
            m_life = 3;
            m_state = BossState.BAD;
            m_apm.SetAnimation("static", true);
            this.LevelLoader.getDraftByName("bossDraft").m_Activable = false;
        }

        public override bool IsInFrustrum(RenderManager renderManager)
        {
            // Always reports visible, so the boss is drawn whatever the camera shows.
            return true;
        }

        /// <summary>
        /// Converts the world position into screen space and pushes rotation, mirrored scale and
        /// position into the animation player.
        /// </summary>
        protected override void SetGfxParams(RenderManager renderManager)
        {

            Vector2 scale = Vector2.One * renderManager.Camera.m_ResolutionZoom;
            // A negative X scale mirrors the sprite when the body faces left.
            if (po.m_direction == Direction.Left)
                scale.X *= -1;

            Vector2 position = GetCenterPosition() + new Vector2(po.primitive.Width + 30,
                po.primitive.Height + 50);

            if (po.m_State == PlayerStates.Jumping)
                position -= GetPrimitive().Height * Vector2.UnitY;

            Vector2 resolutionCenter = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2;
            // World Y points up while screen Y points down, hence the (1, -1) flip on the camera
            // position before zooming and re-centering on half the game area.
            Vector2 newSpritePosition = (position - renderManager.Camera.Position * new Vector2(1, -1)) * renderManager.Camera.m_ResolutionZoom + resolutionCenter;

            m_apm.SetRotation(angle);
            m_apm.SetScale(scale.X, scale.Y);
            m_apm.SetPosition(newSpritePosition.X, (newSpritePosition.Y + GetPrimitive().Height * renderManager.Camera.m_ResolutionZoom / 2));
        }

        /// <summary>
        /// Runs the sprite, physics and animation work each frame before the state logic, so even
        /// STUN and BROKEN keep the body floating and the animation advancing.
        /// </summary>
        public override void update(GameTime dt)
        {
            //Code pour organisé et modifier les phases
            SetGfxParams(LevelLoader.Game.RenderManager);
            // Catches the case where life reached zero outside onHit's own transition, moving the
            // boss to BROKEN before the state switch runs.
            if (m_state == BossState.BAD)
            {
                if (m_life < 1)
                {
                    m_state = BossState.BROKEN;
                }
            }

            

            // gestion des cas du boss
            m_Object.applyForce(-PhysicEngine.m_world.Gravity * m_Object.m_body._mass);
            // The sprite's anchor is derived from the physics object with a fixed offset, so
            // visuals and collisions move together.
            gameposition = m_Object.gameposition - new Vector2(po.primitive.Width + 375, po.primitive.Height + 75);
            // Advances the animation by a fixed 16 ms step whatever the real frame time is.
            m_apm.Update(0.016f);
            m_Object.update(dt);

            // Once the one-shot "stop" animation started by BrokenEndState plays its last frame,
            // the looping "stop_static" takes over.
            if (m_apm.GetCurrentAnimationName().CompareTo("stop") == 0)
            {
                if (m_apm.IsLastFrame)
                    m_apm.SetAnimation("stop_static", true);
            }

            // Runs every frame in every state, so a stale world slot is cleaned up even during
            // stun or defeat.
            checkWorldSlot();
            switch (m_state)
            {
                case BossState.BAD:
                    BadStateUpdate(dt);
                    break;
                case BossState.COUNTER_ATTACK:
                    CounterAttackStateUpdate(dt);
                    break;
                case BossState.STUN:
                    StunState(dt);
                    break;
                case BossState.BROKEN:
                    BrokenState(dt);
                    break;
                case BossState.BROKEN_END:
                    BrokenEndState(dt);
                    break;
            }
        }

        /// <summary>
        /// Flags the world slot made under the previous boomerang id for removal as soon as it no
        /// longer reports isFull.
        /// </summary>
        private void checkWorldSlot()
        {
            B2Slot supprSlot = LevelLoader.getObjectByName("slotWorld" + (m_currentBoomerangId - 1)) as B2Slot;
            if (supprSlot != null)
            {
                if (!supprSlot.isFull)
                    supprSlot.po.ToRemove = true;
            }
        }

        #region change_state
        /// <summary>
        /// Counter-attack window during which boomerangs come out; it ends when the phase timer
        /// runs out or ChangePhase is raised, returning to BAD.
        /// </summary>
        private void CounterAttackStateUpdate(GameTime dt)
        {


            // With no level wings left the window is cut to at most 5 s; for example, 18000 ms
            // remaining becomes 5000.
            if (currentPhaseTiming > 5000 && LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings == 0)
            {
                currentPhaseTiming = 5000;
            }
            currentPhaseTiming -= dt.ElapsedGameTime.Milliseconds;
            // The return to BAD clears the live boomerangs, but the life switch below still runs
            // once this frame with the state already set to BAD.
            if (currentPhaseTiming < 0 || ChangePhase)
            {
                ChangePhase = false;
                currentPhaseTiming = phaseDuration;
                m_SideWaveTimer = int.MaxValue;
                m_state = BossState.BAD;
                clearBoomerangList();
            }

            m_boomerangTimer -= dt.ElapsedGameTime.Milliseconds;
            switch (m_life)
            {

                case 3:
                    // On a boss with three lives, leaving the counter-attack arms the side wave at
                    // zero so BAD opens with a wave at once.
                    if (m_state==BossState.BAD)
                    {
                        m_SideWaveTimer = 0f;
                    }
                    // BoomerangThrow resets the timer to the rate itself; overwriting it with
                    // int.MaxValue here makes one cube per window at full life.
                    if(this.BoomerangThrow())
                    {
                        m_boomerangTimer = int.MaxValue;
                    }
                    break;

                case 2:
                    counterAttackState2(dt);
                    break;

                case 1:
                    counterAttackState3(dt);
                    break;


            }
        }

        /// <summary>
        /// Two-life counter-attack: the boss patrols, fires full 7-shot fans, and throws a
        /// boomerang whenever the timer allows.
        /// </summary>
        private void counterAttackState2(GameTime dt)
        {
            m_boulonTimer -= dt.ElapsedGameTime.Milliseconds;
            m_underTimer -= dt.ElapsedGameTime.Milliseconds;
            m_SideWaveTimer -= dt.ElapsedGameTime.Milliseconds;
            BossHorizontalmove();

            // A limit of -HITPERWAVE runs ids 3 down to -3, seven shots whose angles sweep from 0
            // to about π (or back), and completion rearms the next fan after 3 s.
            if (this.SideWavehit(-HITPERWAVE))
            {
                m_SideWaveTimer = 3000f;
                m_waveShootID = HITPERWAVE;
                m_boulonTimer = 3000;
            }

            // A throw delays the next fan by 2 s, restarts the fan at id 3, and spaces the next
            // throw 15 s apart.
            if (BoomerangThrow())
            {
                m_SideWaveTimer = 2000;
                m_waveShootID = HITPERWAVE;

                m_boomerangTimer = 15000;
            }
        }

        /// <summary>
        /// One-life counter-attack: like the two-life version, plus undersend shots gated by
        /// m_underTimer, and the next fan starts at once after one finishes.
        /// </summary>
        private void counterAttackState3(GameTime dt)
        {
            m_boulonTimer -= dt.ElapsedGameTime.Milliseconds;
            m_underTimer -= dt.ElapsedGameTime.Milliseconds;
            m_boomerangTimer -= dt.ElapsedGameTime.Milliseconds;
            m_SideWaveTimer -= dt.ElapsedGameTime.Milliseconds;

            
                undersend();

            BossHorizontalmove();
            if (SideWavehit(-HITPERWAVE))
            {
                m_SideWaveTimer = 0f;
                m_waveShootID = HITPERWAVE;
                m_boulonTimer = 3000;
            }

            if (BoomerangThrow())
            {
                m_SideWaveTimer = 2000;
                m_waveShootID = HITPERWAVE;

                m_boomerangTimer = 15000;
            }
        }

        /// <summary>
        /// Starts a fresh counter-attack window of phaseDuration.
        /// </summary>
        private void ToCounterAttackMode1()
        {
            this.currentPhaseTiming = this.phaseDuration;
            m_state = BossState.COUNTER_ATTACK;
        }

        /// <summary>
        /// Forces the boss back to BAD with a fresh phase timer, disarms the side wave, schedules
        /// the next sendBoulon 4 s out, and ends the live boomerangs.
        /// </summary>
        public void restartAttackMode()
        {
            this.currentPhaseTiming = this.phaseDuration;
            m_SideWaveTimer = int.MaxValue;
            m_boulonTimer = 4000;
            m_state = BossState.BAD;
            clearBoomerangList();
        }

        /// <summary>
        /// Starts the one-shot "stop" animation only while "static" is playing; update then hands
        /// over to "stop_static".
        /// </summary>
        public void BrokenEndState(GameTime dt)
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("static") == 0)
                m_apm.SetAnimation("stop", true);
        }

        /// <summary>
        /// Pushes the defeated boss toward the "center" world tag with a force of one unit per unit
        /// of mass, whose sign points at the tag.
        /// </summary>
        public void BrokenState(GameTime dt)
        {
            Vector2 center = LevelLoader.getWorldTag("center").getposition();
            int diff = (int)(m_Object.gameposition.X - center.X);
            m_Object.applyForce(m_Object.m_body._mass * Math.Sign(-diff) * Vector2.UnitX);
            // Within 50 units the bossDraft is enabled and switched to the other vision, and the
            // state advances so this runs once.
            if (Math.Abs(diff) < 50)
            {
                LevelLoader.getDraftByName("bossDraft").m_Activable = true;
                LevelLoader.getDraftByName("bossDraft").OnSwitch(LevelLoader.GameContext.getOtherVision(LevelLoader.GameContext.OldVision));
                m_state = BossState.BROKEN_END;
            }

        }

        /// <summary>
        /// After the 3 s stun set by onHit the boss returns to BAD; at one or two lives the side
        /// wave fires immediately.
        /// </summary>
        public void StunState(GameTime dt)
        {
            m_stunTimer -= dt.ElapsedGameTime.Milliseconds;
            if (m_stunTimer < 0)
            {
                m_state = BossState.BAD;
                if (m_life == 2)
                {
                    m_SideWaveTimer = 0f;
                }
                if (m_life == 1)
                {
                    m_SideWaveTimer = 0.0f;
                }
            }
        }

        /// <summary>
        /// Main attack state; the phase timer only runs down here, so it is the counter-attack
        /// state that acts on its expiry.
        /// </summary>
        public void BadStateUpdate(GameTime dt)
        {
            currentPhaseTiming -= dt.ElapsedGameTime.Milliseconds;
            // Consumes the flag raised by the previous frame's AI phase; the boulon timer is
            // disarmed so no helys are sent during the counter-attack.
            if (ChangePhase && LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings!=0)
            {
                m_boulonTimer = int.MaxValue;
                ChangePhase = false;
                this.ToCounterAttackMode1();
            }
            else
                ChangePhase = false;

            // All four attack timers run down before the AI phase that reads them.
            m_boulonTimer -= dt.ElapsedGameTime.Milliseconds;
            m_underTimer -= dt.ElapsedGameTime.Milliseconds;
            m_boomerangTimer -= dt.ElapsedGameTime.Milliseconds;
            m_SideWaveTimer -= dt.ElapsedGameTime.Milliseconds;

            switch (m_life)
            {
                case 3:
                    IAPhase1(dt);
                    break;

                case 2:
                    IAPhase2(dt);
                    break;

                case 1:
                    IAPhase3(dt);
                    break;
            }
        }
        #endregion
        #region ia_part
        /// <summary>
        /// Full-life pattern: the boss is pulled to the middle of the bossLeft/bossRight span and
        /// alternates helys with side waves.
        /// </summary>
        public void IAPhase1(GameTime dt)
        {
            m_underTimerRate = 1000f;
            m_boulonTimerRate = 6000f;

            Vector2 left = LevelLoader.getWorldTag("bossLeft").getposition();
            Vector2 right = LevelLoader.getWorldTag("bossRight").getposition();
            Vector2 center = (left + right) / 2f;

            int diff = (int)(m_Object.gameposition.X - center.X);
            // The force has constant magnitude and only changes sign around the center, so the
            // body keeps correcting around the midpoint rather than stopping on it.
            m_Object.applyForce(m_Object.m_body._mass * Math.Sign(-diff) * Vector2.UnitX);
            // With a rate of 6000 a successful send arms the side wave after 2000 ms.
            if (this.sendBoulon())
            {
                m_SideWaveTimer = (float)m_boulonTimerRate / 3.0f;
            }

            // The default limit 0 ends a wave after ids 3 to 0, four shots from angle 0 to about
            // π/2 (or from π to π/2 when the direction is reversed); then the counter-attack is
            // requested.
            if (SideWavehit())
            {
                m_boomerangTimer = 4000f;
                m_boulonTimer = 3000;
                m_SideWaveTimer = int.MaxValue;

                ChangePhase = true;
                
            }
        }

        /// <summary>
        /// Two-life pattern: the same helys-then-wave cycle while patrolling between bossLeft and
        /// bossRight, with a 10 s boomerang rate for the counter-attack.
        /// </summary>
        public void IAPhase2(GameTime dt)
        {
            m_SideWaveTimerRate = m_boulonTimerRate;

            m_boomerangTimerRate = 10000f;

            Vector2 left = LevelLoader.getWorldTag("bossLeft").getposition();
            Vector2 right = LevelLoader.getWorldTag("bossRight").getposition();
            Vector2 center = (left + right) / 2f;

            
            BossHorizontalmove();
            if(this.sendBoulon())
            {
                // m_boulonTimerRate is not set in this phase, so the delay is a third of whatever
                // the previous phase left there.
                m_SideWaveTimer = (float)m_boulonTimerRate / 3.0f;
            }

            if (SideWavehit())
            {
                m_boomerangTimer = 3000f;
                m_boulonTimer = 4000;
                m_SideWaveTimer = int.MaxValue;

                ChangePhase = true;
            }
           
        }
        /// <summary>
        /// One-life pattern: faster patrol, constant undersend shots, and full 7-shot fans; here a
        /// successful sendBoulon, not a finished wave, requests the counter-attack.
        /// </summary>
        public void IAPhase3(GameTime dt)
        {
            m_SideWaveTimerRate = m_boulonTimerRate;

            m_boomerangTimerRate = 10000f;

            m_boulonTimerRate = 4000f;

            Vector2 left = LevelLoader.getWorldTag("bossLeft").getposition();
            Vector2 right = LevelLoader.getWorldTag("bossRight").getposition();
            Vector2 center = (left + right) / 2f;

            BossHorizontalmove();
            undersend();
            // Finished fans rearm after 3 s and push the next helys 4 s out.
            if (SideWavehit(-HITPERWAVE))
            {
                m_SideWaveTimer = 3000f;
                m_waveShootID = HITPERWAVE;
                m_boulonTimer = 4000;
            }
            // Because ChangePhase is raised together with the helys, the counter-attack starts on
            // the next frame if the level still has wings.
            if (this.sendBoulon())
            {
                m_SideWaveTimer = 1500f;
                m_waveShootID = HITPERWAVE;
                m_boomerangTimer = 5000;

                ChangePhase = true;
            }
        }

        private void CounterAttackStateUpdatePhase2(GameTime dt)
        {
            BossHorizontalmove();
            SideWavehit();
        }

        /// <summary>
        /// Variant pattern: patrol, helys, boomerangs once their timer expires, and a HitProjectile
        /// every 400 ms aimed about π/2 below the axis with up to 0.57 rad of random spread.
        /// </summary>
        public void IAPhaseXXX(GameTime dt)
        {
            BossHorizontalmove();

            this.sendBoulon();

            if (m_boomerangTimer < 0)
                BoomerangThrow();

            m_shootingTime -= dt.ElapsedGameTime.Milliseconds;
            if (m_shootingTime < 0)
            {
                PhysicObject helix = this.LevelLoader.createPhysicObject(new Rectangle(0, 0, 96, 96), "primitive.png");
                HitProjectile pj = new HitProjectile(helix, this.LevelLoader);
                pj.po.m_canMove = true;
                this.LevelLoader.AddObject(pj, 0);
                pj.startpos = m_Object.gameposition;
                pj.startpos.X += 300;
                pj.startpos.Y += 50;
                pj.force = 400;
                pj.angle = -1.57f + FlynTools.RandomBetween(-0.57f, 0.57f);
                float maxsize = (float)Math.Sqrt(po.primitive.Width * po.primitive.Width + po.primitive.Height * po.primitive.Height);
                m_shootingTime = 400;
            }

            
        }

        #endregion

        /// <summary>
        /// Bounces between the bossLeft and bossRight tags: direction flips only after the body
        /// passes a bound, then a force of one unit per unit of mass pushes that way, doubled at
        /// the last life.
        /// </summary>
        private void BossHorizontalmove()
        {
            float mul = 1;
            float speedMul = 1;
            Vector2 left = LevelLoader.getWorldTag("bossLeft").getposition();
            Vector2 right = LevelLoader.getWorldTag("bossRight").getposition();

            if (m_toLeft)
            {
                if (m_Object.gameposition.X < left.X)
                    m_toLeft = false;
            }
            else
            {
                if (m_Object.gameposition.X > right.X)
                    m_toLeft = true;
            }
            
            if (m_toLeft)
                mul = -1;

            if (m_life == 1)
                speedMul = 2f;

            m_Object.applyForce(m_Object.m_body._mass * mul * speedMul * Vector2.UnitX);
        }

        /// <summary>
        /// Spawns a boomerang cube with its own slot, both named with the current id, and links
        /// them with a joint that refers to them by those names.
        /// </summary>
        public bool BoomerangThrow()
        {
            // While phaseDuration stays above 19000 (both values it is given here, 20000 and
            // 40000, are) the boomerang timer alone gates the throw.
            if (m_boomerangTimer > 0f && phaseDuration > 19000)
                return false;

            Vector2 SlotPos = this.m_Object.gameposition;
            SlotPos.X += 300;
            SlotPos.Y += 300;

            // The slot sits 300 units right and 300 units off the boss on Y, matching the cube's
            // start position, so the joint is anchored where the cube appears.
            B2BulleSlot slot = new B2BulleSlot();
            slot.sprite = po.sprite;
            slot.name = "slot" + m_currentBoomerangId;
            slot.Tag = "boomerangObj" + m_currentBoomerangId;
            slot.Strength = 0.2f;
            slot.BackPlayer = true;
            slot.m_subLayer = -50;
            slot.isReversible = false;
            slot.primitive = new Rectangle((int)SlotPos.X, (int)SlotPos.Y, 32, 32);

            B2Slot bslot = new B2Slot(slot, this.LevelLoader, this.LevelLoader.Game.Camera);
            this.LevelLoader.AddObject(bslot, 0);
            PhysicObject cartridge = this.LevelLoader.createPhysicObject(new Rectangle(0, 0, 92, 92),"cartridge.png");
            cubeBoomerang cube = new cubeBoomerang(cartridge, this.LevelLoader, bslot, this);
            cube.po.m_canMove = true;
            cube.po.BackPlayer = true;
            cartridge.m_subLayer = -51;
            cube.po.name = "boomerangObj" + m_currentBoomerangId;
            this.LevelLoader.AddObject(cube, 0);



            cube.startpos = SlotPos;
            cube.angle = 0;
            float maxsize = (float)Math.Sqrt(po.primitive.Width * po.primitive.Width + po.primitive.Height * po.primitive.Height);
            // Rearms the throw interval from the current rate; callers may overwrite it right
            // after a successful throw.
            m_boomerangTimer = m_boomerangTimerRate;
            this.m_ActiveBoomerangList.Add(cube);
            // Only one boss joint is kept in the level's joint list: the previous one is removed
            // before the new one is added.
            if (bossJoint != null)
                LevelLoader.LSD.B2Joins.Remove(bossJoint);
            bossJoint = new B2EditorJoin();
            bossJoint.objectA = "slot" + m_currentBoomerangId;
            bossJoint.objectB = "boomerangObj" + m_currentBoomerangId;
            bossJoint.primitive = new Rectangle((int)cube.startpos.X, (int)cube.startpos.Y, 1, 1);
            bossJoint.name = "boomerangJointName";
            LevelLoader.LSD.B2Joins.Add(bossJoint);
            // Incremented last so every name above shares one id, and the world-slot lookups using
            // id - 1 reach this throw's number afterwards.
            this.m_currentBoomerangId++;
             return true;
        }

        /// <summary>
        /// Replaces the previous world slot with a full one at the SlotPos1 tag, with its Y flipped
        /// into the same convention, and re-creates the single world joint for it.
        /// </summary>
        public void AddEnvironnementHelys()
        {
            B2Slot supprSlot = LevelLoader.getObjectByName("slotWorld" + (m_currentBoomerangId - 1)) as B2Slot;
            if (supprSlot != null)
                supprSlot.po.ToRemove = true;
            Vector2 Slot1 = LevelLoader.getWorldTag("SlotPos1").getCenterPosition() * new Vector2(1, -1);
            B2BulleSlot slotWorld1 = new B2BulleSlot();
            slotWorld1.sprite = po.sprite;
            slotWorld1.name = "slotWorld" + m_currentBoomerangId;
            slotWorld1.Strength = 0.2f;
            slotWorld1.isFull = true;
            slotWorld1.primitive = new Rectangle((int)Slot1.X, (int)Slot1.Y, 32, 32);
            B2Slot wso1 = new B2Slot(slotWorld1, this.LevelLoader, this.LevelLoader.Game.Camera);
            this.LevelLoader.AddObject(wso1, 0);
            if (worldJoint1 != null)
                LevelLoader.LSD.B2Joins.Remove(worldJoint1);

            worldJoint1 = new B2EditorJoin();
            worldJoint1.objectA = "slotWorld" + m_currentBoomerangId;
            worldJoint1.objectB = "";
            worldJoint1.primitive = new Rectangle((int)Slot1.X, (int)Slot1.Y, 1, 1);
            worldJoint1.name = "boomerangJointName";
            LevelLoader.LSD.B2Joins.Add(worldJoint1);
        }

        public void removeBoomerang(cubeBoomerang boomrang)
        {
            m_ActiveBoomerangList.Remove(boomrang);
        }

        /// <summary>
        /// Ends the live boomerangs by setting each listed cube's m_LifeTime to -10; the list
        /// itself is not emptied here.
        /// </summary>
        void clearBoomerangList()
        {
            B2Slot supprSlot = LevelLoader.getObjectByName("slotWorld" + (m_currentBoomerangId - 1)) as B2Slot;
            if (supprSlot != null)
                supprSlot.po.ToRemove = true;
            foreach (cubeBoomerang cube in m_ActiveBoomerangList)
            {
                cube.m_LifeTime = -10;
                
            }
        }

        
        /// <summary>
        /// Fires one slow projectile at π/2 from below the boss when m_underTimer has run out, then
        /// reloads that timer.
        /// </summary>
        public bool undersend()
        {
            if (m_underTimer > 0f)
                return false;

            AudioEngine.PlayFx("Bosses", "Tirs_boss_01", false);
            PhysicObject helix = this.LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "primitive.png");
            HitProjectile pj = new HitProjectile(helix, this.LevelLoader);
            pj.m_particleName = "boss01_shoot01";
            pj.m_explodeSoundGroupe = "Bosses";
            pj.m_explodeSound = "Explosion_projectiles_boss_01";
            pj.po.m_canMove = true;
            this.LevelLoader.AddObject(pj, 0);
            pj.startpos = m_Object.gameposition;
            pj.startpos.X += 330;
            pj.startpos.Y += 400;
            pj.force = 20;
            pj.angle = MathHelper.PiOver2;
            float maxsize = (float)Math.Sqrt(po.primitive.Width * po.primitive.Width + po.primitive.Height * po.primitive.Height);
            m_underTimer = m_underTimerRate;
            return true;
        }

        /// <summary>
        /// Shares m_underTimer with undersend, so the two fire from one reload: a faster shot from
        /// higher on the boss at about -π/2.
        /// </summary>
        public bool upperSend()
        {
            if (m_underTimer > 0f)
                return false;

            PhysicObject helix = this.LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "primitive.png");
            HitProjectile pj = new HitProjectile(helix, this.LevelLoader);
            pj.m_particleName = "boss01_shoot02";
            AudioEngine.PlayFx("Bosses", "Tirs_boss_01", false);
            pj.m_explodeSound = "Explosion_tirs_boss_01";
            AudioEngine.PlayFx("Bosses", "Tirs_boss_01", false);
            pj.po.m_canMove = true;
            this.LevelLoader.AddObject(pj, 0);
            pj.startpos = m_Object.gameposition;
            pj.startpos.X += 330;
            pj.startpos.Y += 50;
            pj.force = 300;
            pj.angle = -1.57f;
            float maxsize = (float)Math.Sqrt(po.primitive.Width * po.primitive.Width + po.primitive.Height * po.primitive.Height);
            m_underTimer = m_underTimerRate;
            return true;
        }

        /// <summary>
        /// Fires three projectiles at once, c = -1, 0, 1 giving angles of about π/4, π/2 and 3π/4,
        /// all sharing one reload of m_underTimer.
        /// </summary>
        public bool BigUndersend()
        {
            if (m_underTimer > 0f)
                return false;

            for (int c = -1; c < 2; c++)
            {
                PhysicObject helix = this.LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "primitive.png");
                helix.rotation = 1.57f;
                HitProjectile pj = new HitProjectile(helix, this.LevelLoader);
                pj.m_particleName = "boss01_shoot01";
                pj.m_explodeSound = "Explosion_tirs_boss_01";
                AudioEngine.PlayFx("Bosses", "Tirs_boss_01", false);
                pj.po.m_canMove = true;
                this.LevelLoader.AddObject(pj, 0);
                pj.startpos = m_Object.gameposition;
                pj.startpos.X += 330;
                pj.startpos.Y += 400;
                pj.force = 20;
                pj.angle = 1.57f + c * 1.57f / 2;
                float maxsize = (float)Math.Sqrt(po.primitive.Width * po.primitive.Width + po.primitive.Height * po.primitive.Height);
                m_underTimer = m_underTimerRate;
            }
            return true;
        }

        /// <summary>
        /// Runs the helys script at a random spot only when the level has no wings; otherwise
        /// nothing is spawned.
        /// </summary>
        public virtual void SendHelys()
        {
            if (LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings == 0)
            {
                // RandomBetween(1, 4) is truncated to an int to build the spot name.
                string[] args = new string[] { "BossTricotonHelys", "spot" + (int)FlynTools.RandomBetween(1, 4) };
                ScriptInstance script = LevelLoader.getScript(args[0]);
                ScriptManager.RunOnly(script, args);
            }
        }

        /// <summary>
        /// Fires once when the boulon timer has expired and then sets it to int.MaxValue, so it
        /// stays disarmed until other code schedules it again; it reports success even when
        /// SendHelys spawned nothing.
        /// </summary>
        public bool sendBoulon()
        {
            if (m_boulonTimer > 0f)
                return false;

            SendHelys();
            m_boulonTimer = int.MaxValue;
            return true;
        }

        /// <summary>
        /// Fires one shot of a fan every 300 ms and returns true only on the shot that completes
        /// the fan, once m_waveShootID falls below limit.
        /// </summary>
        public bool SideWavehit(int limit=0)
        {
            if (m_SideWaveTimer > 0f)
                return false;

            PhysicObject hitPhisoc = LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "cartouche_OK.png");
            //angle de projection
            hitPhisoc.rotation = -1.57f * (shootDirection - 1) + (shootDirection) *(HITPERWAVE - m_waveShootID) * 1.57f / HITPERWAVE;
            hitPhisoc.BackPlayer = false;
            HitProjectile hitproj = new HitProjectile(hitPhisoc, this.LevelLoader);
            hitproj.m_particleName = "boss01_shoot02";
            hitproj.m_explodeSoundGroupe = "Bosses";
            hitproj.m_explodeSound = "Explosion_tirs_boss_01";
            AudioEngine.PlayFx("Bosses", "Tirs_boss_01", false);
            hitproj.po.m_canMove = true;
            hitproj.po.teinte = Color.White;
            this.LevelLoader.AddObject(hitproj, 0);
            hitproj.startpos = m_Object.gameposition;
            hitproj.startpos.X += 300;
            hitproj.startpos.Y += 210;

            // Speed grows with the distance from id 0: id 0 gives 140 and id ±3 gives 245.
            hitproj.force = 140 + 35 * System.Math.Abs(m_waveShootID);
            hitproj.angle = -1.57f * (shootDirection - 1) + shootDirection *(HITPERWAVE - m_waveShootID) * 1.57f / HITPERWAVE;
            m_waveShootID--;
            m_SideWaveTimer = 300;
            // Completing a fan reverses the sweep and restarts at HITPERWAVE, so the next fan's
            // ids run 3 downward.
            if (m_waveShootID < limit)
            {
                shootDirection *= -1;
                m_waveShootID = HITPERWAVE;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The explosion sound always plays, but a hit only costs a life during the counter-attack
        /// window.
        /// </summary>
        public override void onHit()
        {
            AudioEngine.PlayFx("Bosses", "Explosion_boss_01", false);
            if (m_state != BossState.COUNTER_ATTACK)
                return;
            clearBoomerangList();
            // Disarms boulon, side wave and boomerang timers, but not m_underTimer, so the state
            // entered next starts without pending attacks.
            resetAllTimer();
            m_life--;
            // The smoke effect name tracks the damage: life 2 gives "01", life 1 "02", life 0
            // "03".
            string suffix = string.Format("{0:D2}", 3 - m_life);
            // The previous smoke effect is killed first so only one follows the body at a time.
            ParticleManager.forceKillParticle(m_smokeTicule);
            m_smokeTicule = ParticleManager.PlayParticle("boss01_smoke" + suffix, m_Object.GetCenterPosition() - m_Object.gameposition, m_Object);
            ParticleManager.PlayParticle("boss01_explosion2", m_Object.GetCenterPosition() - new Vector2(0, 150));

            if (m_life < 1)
            {
                m_state = BossState.BROKEN;
                ((Box2dObject)m_Object.po).m_type = BODY_STRUCTURE_TYPE.STATIC;
                string[] args = new string[] { "KillBoss" };
                ScriptInstance script = LevelLoader.getScript(args[0]);
                ScriptManager.RunOnly(script, args);
            }
            else
            {
                string[] args = new string[] { "ShakeCam", "15", "75", "1000" };
                ScriptInstance script = LevelLoader.getScript(args[0]);
                ScriptManager.RunOnly(script, args);
                // After the first hit every phase window lasts 40 s, and the boss is stunned for 3
                // s with a camera shake.
                phaseDuration = 40000;
                currentPhaseTiming = phaseDuration;
                m_state = BossState.STUN;
                m_stunTimer = 3000;
                // The explosion is offset from above the center by a random amount applied equally
                // to X and Y.
                ParticleManager.PlayParticle("boss01_explosion1", GetCenterPosition()
                    - new Vector2(0, 200) - gameposition + 
                    new Vector2(FlynTools.RandomBetween(-200,200)), this);
            }
        }

        /// <summary>
        /// Disarms the three attack timers by setting them to int.MaxValue; m_underTimer keeps
        /// counting.
        /// </summary>
        public void resetAllTimer()
        {
            m_boulonTimer = int.MaxValue;
            m_SideWaveTimer = int.MaxValue;
            m_boomerangTimer = int.MaxValue;
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }

        /// <summary>
        /// Shifts the draw offset 80 units on X and 40 on Y from the base offset.
        /// </summary>
        public override Vector2 GetDrawdecalage()
        {
            return base.GetDrawdecalage() + new Vector2(80, 40);
        }
    }
}
