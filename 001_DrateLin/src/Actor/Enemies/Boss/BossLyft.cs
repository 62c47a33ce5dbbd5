/*
 * Drives a boss built around the revolute joint "bossJoint", with three phases chosen by m_life as
 * it counts down from 3. Each update forces the joint torque and runs updateIA: updateState first,
 * then an attack or counter-attack pattern for the current phase. Next it resets the boss once per
 * player respawn, advances the sprite animations, and, while finishTurn is set, steps the joint's
 * reference angle toward m_StopAngle. When that angle is reached, onEndTurn may switch to
 * counter-attack. ShootTimer, missileTimer and stateTimer are millisecond countdowns shared by the
 * fire patterns, and int.MaxValue leaves one idle (about 24.8 days to expire). onHit takes a life
 * unless stunned; at zero it reactivates "BossDraft" and plays the death.
 */
using System;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using Box2D.net;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor.Enemies.Projectile;
using DrateLin.Actor.Gameobject;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Enemies.Boss
{
    class BossLyft : GameObject
    {
        /// <summary>
        /// Gates throwCircle, PartialThrow and chaoticThrow; each sets it again after firing.
        /// </summary>
        public int ShootTimer = int.MaxValue;
        public int PartialShootTimer = int.MaxValue;
        /// <summary>
        /// Gates throwMissile, EndPartialThrow and ThrowWave; onHit sets it back to int.MaxValue.
        /// </summary>
        public int missileTimer = int.MaxValue;
        /// <summary>
        /// Counted down by updateState; on expiry the phase or speed changes according to m_state
        /// and m_life.
        /// </summary>
        public int stateTimer = int.MaxValue;
        /// <summary>
        /// Counts missiles in a counter-attack and shots in ThrowWave or EndPartialThrow; once it
        /// passes 3 during COUNTER_ATTACK, updateIA returns to attack mode.
        /// </summary>
        public int waveCount = 0;
        public BossState m_state;
        public Fmod.net.Event m_loopSound;

        /// <summary>
        /// While true, update calls finishCurrentTurn each frame; killBossRotor sets it and ignores
        /// repeat calls while it stays set.
        /// </summary>
        public bool finishTurn = false;
        /// <summary>
        /// Limits resetBossPosition to one call per player respawn; startBossRotation and
        /// toAttackMode for lives 2 and 1 clear it.
        /// </summary>
        public bool onReseting = false;

        public int m_life = 3;
        /// <summary>
        /// Target reference angle, in radians, for finishCurrentTurn; onEndTurn compares it exactly
        /// against PI/2 and PI.
        /// </summary>
        public float m_StopAngle = 0.0f;

        bool firstUpdate = true;

        public BossLyft(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            m_state = BossState.STUN;
        }

        public override void intialise()
        {
 	         // Keeps "BossDraft" inactive until onHit takes the last life.
 	         base.intialise();

             (LevelLoader.getDraftByName("BossDraft")).m_Activable = false;
        }
        
        public void resetBossPosition()
        {
            // Does nothing once the boss is dead or when the joint is missing.
            if (m_life < 1) return;
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            if (joint == null) return;
            
            LevelLoader.GameContext.setParameter("Ambiance", 0.5f);

            // Stunned with stateTimer at int.MaxValue, updateState never fires its STUN branch, so
            // the boss waits for startBossRotation.
            m_state = BossState.STUN;
            m_StopAngle = 0.0f;

            stateTimer = int.MaxValue;
            ShootTimer = int.MaxValue;

            joint.SetMotorSpeed(3.0f);

            // Removes group 1, the group startBossRotation adds to m_remoteLoadGroup.
            LevelLoader.killGroup(1);

            killBossRotor();
        }

        public override void stopStateSounds()
        {
            AudioEngine.StopFx(m_loopSound);
            base.stopStateSounds();
        }

        public void startBossRotation()
        {
            setScreenAnimation();
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            if (joint == null) return;

            AudioEngine.PlayFx("Bosses", "Boss_02_start", false);
            playLoopSound();

            // Lets finishCurrentTurn stop the loop sound only once, at the first completed turn
            // after this start.
            rotationStarted = true;

            toAttackMode(true);

            LevelLoader.m_remoteLoadGroup.Add(1);

            joint.EnableLimit(false);
            finishTurn = false;
            onReseting = false;
        }

        bool rotationStarted = false;

        /// <summary>
        /// Opens one generator per phase: "south" at 3 lives, "west" at 2, "north" at 1; any other
        /// life count opens none.
        /// </summary>
        void setScreenAnimation()
        {
            BossLyftGenerator gen = null;
            switch (m_life)
            {
                case 3:
                    gen = LevelLoader.getObjectByName("south") as BossLyftGenerator;
                    break;
                case 2:
                    gen = LevelLoader.getObjectByName("west") as BossLyftGenerator;
                    break;
                case 1:
                    gen = LevelLoader.getObjectByName("north") as BossLyftGenerator;
                    break;
                default:
                    break;
            }
            
            if (gen != null)
                gen.open();
        }

        float getJointAngleNoOffset()
        {
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;
            // Negates the joint angle and subtracts the reference angle so attack patterns can aim
            // relative to the boss's current facing.
            return -joint.GetJointAngle() - joint._referenceAngle;
        }

        /// <summary>
        /// Stops the rotation at angles that depend on the phase. At 2 lives, unless the target is
        /// already PI/2, it stops with target PI and arms a 20 s stateTimer. At 1 life, a PI/2
        /// target becomes PI, and the -0.2 reverse speed set by toAttackMode(false) changes to
        /// slowSpeed with a 10 s timer.
        /// </summary>
        public void ScriptUpdateIa()
        {
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;
            switch (m_life)
            {
                case 3:
                    killBossRotor();
                    break;
                case 2:
                    if (m_StopAngle != (float)Math.PI * 0.5f)
                    {
                        killBossRotor();
                        stateTimer = 20000;
                        m_StopAngle = (float)Math.PI;
                    }
                    break;
                case 1:
                    if (m_StopAngle == (float)Math.PI * 0.5f)
                    {
                        m_StopAngle = (float)Math.PI;
                    }

                    // Exact float match works because the same literal -0.2 is assigned in
                    // toAttackMode.
                    if (joint._motorSpeed == -0.2f)
                    {
                        joint._motorSpeed = slowSpeed;
                        stateTimer = 10000;
                    }
                    break;
                default:
                    break;
            }
        }

        public void ScriptUpdateHalfIa()
        {
            switch (m_life)
            {
                case 3:
                    break;
                case 2:
                    break;
                case 1:
                    RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

                    // At 1 life, reaching highSpeed stops the turn at PI/2 unless a PI stop is
                    // already pending.
                    if (joint._motorSpeed == highSpeed && m_StopAngle != (float)Math.PI)
                    {
                        killBossRotor();
                        m_StopAngle = (float)Math.PI * 0.5f;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// These are compared with == in several places, so speeds must be assigned from these
        /// fields, never computed.
        /// </summary>
        public float slowSpeed = 0.27f;
        public float highSpeed = 0.28f;

        public override void update(GameTime dt)
        {
            // Sets the starting sprite animations once, on the first frame.
            if (firstUpdate)
            {
                //Initialisation des spritesheets popa
                B2GameObject popa = LevelLoader.getObjectByName ("popa") as B2GameObject;
                if (popa != null)
                    popa.m_apm.SetAnimation("static_normal", false);

                B2GameObject popacenter = LevelLoader.getObjectByName ("popa_center") as B2GameObject;
                if (popacenter != null)
                    popacenter.m_apm.SetAnimation("static_bulle1", false);

                firstUpdate = false;
            }

            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;
            joint._maxMotorTorque = 2147483647.0f;

            updateIA(dt);
            
            base.update(dt);

            // onReseting stays true until the next attack start, so a long respawn state triggers
            // only one reset.
            if (LevelLoader.getPlayer().po.m_State == PlayerStates.PS_RESPAWNING && onReseting == false)
            {
                onReseting = true;
                resetBossPosition();
            }

            updateStateMachine(dt);

            if (finishTurn)
                finishCurrentTurn();
        }

        public void updateStateMachine(GameTime dt)
        {
            B2GameObject popa = LevelLoader.getObjectByName ("popa") as B2GameObject;
            if (popa != null)
            {
                // At the end of "static_death", popa holds the "dead" animation.
                if (popa.m_apm.IsLastFrame)
                {
                    if (popa.m_apm.GetCurrentAnimationName().CompareTo ("static_death") == 0)
                    {
                        popa.m_apm.SetAnimation ("dead", true);
                    }
                }
            }
            
            B2GameObject popacenter = LevelLoader.getObjectByName ("popa_center") as B2GameObject;
            if (popacenter != null)
            {
                // Nothing below runs until popa_center finishes its current animation.
                if (!popacenter.m_apm.IsLastFrame)
                    return;
                
                if (popacenter.m_apm.GetCurrentAnimationName().CompareTo ("static_bulle4") == 0)
                {
                    popacenter.m_apm.SetAnimation ("dead", true);   
                }
                
                string current = popacenter.m_apm.GetCurrentAnimationName ();
                // Drops the last character, so "explode_bulle1" becomes "explode_bulle". For
                // example, a hit at 3 lives plays "explode_bulle1"; with m_life now 2 it then
                // settles on "static_bulle2". The last hit ends on "static_bulle4", which becomes
                // "dead".
                current = current.Substring (0, current.Length - 1);
                if (current.CompareTo ("explode_bulle") == 0)
                {
                    popacenter.m_apm.SetAnimation ("static_bulle" + (4 - m_life).ToString (), true);
                }
            }
        }

        public void updateIA(GameTime dt)
        {
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            updateState(dt);

            if (m_state == BossState.BAD)
            {
                switch (m_life)
                {
                    case 3:
                        updateAttackPhase1(dt);
                        break;

                    case 2:
                        updateAttackPhase2(dt);
                        break;

                    case 1:
                        updateAttackPhase3(dt);
                        break;

                    default:
                        break;
                }
            }

            if (m_state == BossState.COUNTER_ATTACK)
            {
                // Once throwMissile has counted past three missiles, the boss leaves
                // counter-attack for the phase's attack mode.
                if (waveCount > 3)
                {
                    toAttackMode(false);
                    return;
                }

                switch (m_life)
                {
                    case 3:
                        updateCounterPhase1(dt);
                        break;
                    case 2:
                        updateCounterPhase2(dt);
                        break;
                    case 1:
                        updateCounterPhase3(dt);
                        break;
                    default:
                        break;
                }

            }
        }

        public void updateState(GameTime dt)
        {
            // Subtracting from int.MaxValue cannot overflow, so idle timers simply stay huge.
            stateTimer -= dt.ElapsedGameTime.Milliseconds;
            if (stateTimer > 0)
                return;

            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;
            // At 2 lives, expiry slows the motor and stops the turn at PI/2; onEndTurn then starts
            // the counter-attack.
            if (m_state == BossState.BAD && m_life == 2)
            {
                joint._motorSpeed = slowSpeed;
                killBossRotor();
                m_StopAngle = (float)Math.PI * 0.5f;
                stateTimer = int.MaxValue;
            }

            if (m_state == BossState.BAD && m_life == 1)
            {
                // Cycles the 1-life speed: slowSpeed (0.27) flips to -0.27 for 10 s, and on the
                // next expiry a non-positive speed becomes highSpeed (0.28).
                if (joint._motorSpeed > 0)
                {
                    if (joint._motorSpeed == slowSpeed)
                    {
                        joint._motorSpeed *= -1.0f;
                        stateTimer = 10000;
                    }
                }
                else
                {
                    joint._motorSpeed = highSpeed;
                }
            }

            // Ends a stun from onHit after its 3 s: the next phase's attack starts and its screen
            // generator opens.
            if (m_state == BossState.STUN)
            {
                toAttackMode(false);
                setScreenAnimation();
                stateTimer = int.MaxValue;
            }
        }

        void updateAttackPhase1(GameTime dt)
        {
            
        }

        void updateAttackPhase2(GameTime dt)
        {
            ShootTimer -= dt.ElapsedGameTime.Milliseconds;
            // Fires only while a stateTimer is between 0 and 10 s; otherwise, including an idle
            // timer, it uses the 12-shot circle.
            if (stateTimer > 0 && stateTimer < 10000)
            {
                // The aimed shot does not reset ShootTimer, so it fires together with the
                // PartialThrow fan below, both every 2000 ms.
                if (ShootTimer <= 0)
                {
                    B2GameObject gameObj = LevelLoader.getObjectByName("popa") as B2GameObject;
                    // On tire dans la direction du joueur
                    throwProjectil(3.14f + FlynTools.getAngleFromVector(gameObj.GetCenterPosition() - LevelLoader.m_Player.GetCenterPosition()));
                }

                // On tire n'importe ou aleatoirement
                PartialThrow((float)Math.PI*0.25f + FlynTools.RandomBetween((float)-Math.PI * 0.125f, (float)Math.PI * 0.125f));

                
            }
            else
            {
                throwCircle();
            }
        }

        void updateAttackPhase3(GameTime dt)
        {
            ShootTimer -= dt.ElapsedGameTime.Milliseconds;
            missileTimer -= dt.ElapsedGameTime.Milliseconds;

            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            // Above 0.3 the boss fires 4-shot fans behind its facing; otherwise it fires single
            // shots.
            if (joint._motorSpeed > 0.3f)
            {
                EndPartialThrow((float)getJointAngleNoOffset() + (float)Math.PI * 0.75f + FlynTools.RandomBetween((float)-Math.PI * 0.125f, (float)Math.PI * 0.125f));
            }
            else
            {
                ThrowWave((float)getJointAngleNoOffset() + (float)Math.PI * 1.5f);
            }

            throwCircle();
        }

        void updateCounterPhase1(GameTime dt)
        {
            // The first missile waits for the 1000 ms set in toCounterAttackMode.
            throwMissile();

            missileTimer -= dt.ElapsedGameTime.Milliseconds;
        }

        void updateCounterPhase2(GameTime dt)
        {
            throwMissile();

            missileTimer -= dt.ElapsedGameTime.Milliseconds;
        }

        void updateCounterPhase3(GameTime dt)
        {
            throwCircle();
            throwMissile();

            missileTimer -= dt.ElapsedGameTime.Milliseconds;
            ShootTimer -= dt.ElapsedGameTime.Milliseconds;
        }

        public override void onHit()
        {
            // Hits during a stun are ignored, which also blocks repeat hits during the 3 s stun
            // set below.
            if (m_state == BossState.STUN)
            {
                return;
            }

            B2GameObject popacenter = LevelLoader.getObjectByName ("popa_center") as B2GameObject;
            if (popacenter != null)
            {
                // Uses the life count before the decrement: at 3 lives this plays
                // "explode_bulle1".
                popacenter.m_apm.SetAnimation ("explode_bulle" + (4 - m_life).ToString (), true);
            }
            m_life--;

            missileTimer = int.MaxValue;
            if (m_life == 0)
            {
                LevelLoader.getDraftByName("BossDraft").m_Activable = true;
                (LevelLoader.getDraftByName("BossDraft")).OnSwitch(LevelLoader.GameContext.getOtherVision(LevelLoader.GameContext.OldVision));

                B2GameObject popa = LevelLoader.getObjectByName ("popa") as B2GameObject;
                if (popa != null)
                {
                    ((Box2dObject)popa.po).m_type = BODY_STRUCTURE_TYPE.BODY_STATIC;
                    popa.m_apm.SetAnimation ("static_death", true);
                    popa.cSolver.m_collidWith = ToMapEditor.Selectable.COLLID_WITH.NONE;
                    popa.cSolver.m_Restitution = ToMapEditor.Selectable.COLLID_WITH.NONE;
                }
                ParticleManager.PlayParticle ("boss02_megaboom",  popa.GetCenterPosition ());
                ParticleManager.PlayParticle ("boss02_smoke03",  popa.GetCenterPosition ());
                // Queues group 3 for loading after the boss dies.
                LevelLoader.m_remoteLoadGroup.Add(3);
                m_state = BossState.BROKEN_END;
            }
            else
            {
                // After 3 s, updateState leaves the stun through toAttackMode(false).
                stateTimer = 3000;
                m_state = BossState.STUN;
            }
        }

        /// <summary>
        /// Starts a counter-attack: missiles after 1 s, plus circles after 1 s at the last life;
        /// waveCount restarts for throwMissile's limit.
        /// </summary>
        public void toCounterAttackMode()
        {
            waveCount = 0;
            missileTimer = 1000;
            if (m_life == 1)
                ShootTimer = 1000;


            m_state = BossState.COUNTER_ATTACK;
        }

        /// <summary>
        /// Puts the boss in BAD state with a speed for its phase: 0.2 at 3 lives and slowSpeed at
        /// 2. At 1 life a respawn start uses slowSpeed with a 10 s timer, and any other start uses
        /// reverse -0.2, which ScriptUpdateIa detects.
        /// </summary>
        public void toAttackMode(bool fromRespawn = false)
        {
            waveCount = 0;
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;
            
            AudioEngine.PlayFx("Bosses", "Boss_02_start", false);
            playLoopSound();

            switch (m_life)
            {
                case 3:
                    m_state = BossState.BAD;
                    joint.SetMotorSpeed(0.2f);
                    break;
                case 2:
                    m_StopAngle =0;
                    m_state = BossState.BAD;
                    joint.SetMotorSpeed(slowSpeed);
                    ShootTimer = 1000;
                    joint.EnableLimit(false);
                    finishTurn = false;
                    onReseting = false;

                    break;
                case 1:
                    m_state = BossState.BAD;
                    missileTimer = 1000;
                    m_StopAngle = 0;
                    if (fromRespawn)
                    {
                        joint.SetMotorSpeed(slowSpeed);
                        stateTimer = 10000;
                    }
                    else
                    {
                        joint.SetMotorSpeed(-0.2f);
                    }
                    joint.EnableLimit(false);
                    finishTurn = false;
                    onReseting = false;

                    break;
                default:
                    break;
            }
        }

        void playLoopSound()
        {
            // Stops any running loop first so two loops never play at once.
            if (m_loopSound != null)
            {
                AudioEngine.StopFx(m_loopSound);

            }

            m_loopSound = AudioEngine.PlayFx("Bosses", "Boss_02_loop", false);
        }

        void finishCurrentTurn()
        {
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            if (joint != null)
            {
                // Steps the reference angle by motorSpeed/45 per frame until it is within 0.1 rad
                // of the target; at slowSpeed that is 0.006 rad per frame.
                if (Math.Abs(joint._referenceAngle % (Math.PI * 2) - this.m_StopAngle) > 0.1f)
                {
                    joint._referenceAngle += joint._motorSpeed / 45.0f;
                }
                else
                {
                    if (rotationStarted == true)
                    {
                        rotationStarted = false;
                        AudioEngine.StopFx(m_loopSound);
                    }

                    onEndTurn();
                }
            }
        }

        /// <summary>
        /// Only stops that end at the phase's expected angle lead to a counter-attack: any stop at
        /// 3 lives, PI/2 at 2, and PI at 1. Stops during a stun or a counter-attack are ignored.
        /// </summary>
        void onEndTurn()
        {
            switch (m_life)
            {
                case 3:
                    if (m_state != BossState.COUNTER_ATTACK && m_state != BossState.STUN)
                    {
                        toCounterAttackMode();
                    }
                    break;
                case 2:
                    if (m_state != BossState.COUNTER_ATTACK && m_state != BossState.STUN && m_StopAngle == (float)Math.PI * 0.5f)
                    {
                        toCounterAttackMode();
                    }
                    break;
                case 1:
                    if (m_state != BossState.COUNTER_ATTACK && m_state != BossState.STUN && m_StopAngle == (float)Math.PI)
                    {
                        toCounterAttackMode();
                    }
                    break;
                default:
                    break;
            }
        }

        void killBossRotor()
        {
            if (finishTurn == true)
            {
                return;
            }
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            if (joint != null)
            {
                // Folds the current joint angle into the reference angle and enables the joint
                // limit; finishTurn then blocks further calls.
                joint._referenceAngle = joint.GetJointAngle() + joint._referenceAngle;
                joint._enableLimit = true;

                finishTurn = true;
            }
        }
        void throwProjectil(float throwAngle)
        {
            B2GameObject gameObj = LevelLoader.getObjectByName("popa") as B2GameObject;

            if (gameObj == null)
                return;

            AudioEngine.PlayFx("Bosses", "Tirs_boss_01", false);

            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            PhysicObject po = LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "cartouche_OK.png");
            po.BackPlayer = false;
            po.rotation = throwAngle;
            HitProjectile projectil = new HitProjectile(po, this.LevelLoader);
            projectil.m_explodeSound = "Explosion_projectiles_boss_01";
            projectil.m_explodeSoundGroupe = "Bosses";
            projectil.m_particleName = "boss02_shoot01";
            projectil.m_BoomTicule = "boss02_shoot01_boom";
            projectil.po.m_canMove = true;
            projectil.po.teinte = Color.White;
            LevelLoader.AddObject(projectil, 0);
            // Flips the y axis of the "BossCenter" tag position to get the start position.
            projectil.startpos = LevelLoader.getWorldTag("BossCenter").getCenterPosition() * new Vector2(1, -1);
            projectil.force = 2;
            projectil.m_lifeTime = 4000;
            projectil.m_bodyType = BodyType.Kinematic;
            projectil.angle = throwAngle;
        }

        void throwCircle()
        {
            if (ShootTimer > 0)
                return;

            B2GameObject gameObj = LevelLoader.getObjectByName("popa") as B2GameObject;

            if (gameObj == null)
                return;
            
            // 12 shots spaced 2*PI/12 (30 degrees) apart, then a 4.4 s wait.
            for (int i = 0; i < 12; ++i)
                throwProjectil((float)(Math.PI * 2.0 * i / 12.0));
            
            ShootTimer = 4400;
        }

        void PartialThrow(float refAngle)
        {
            if (ShootTimer > 0)
                return;
            

            // 4 shots 30 degrees apart cover 90 degrees from refAngle; refAngle PI/4 gives PI/4,
            // 5PI/12, 7PI/12 and 3PI/4.
            for (int i = 0; i < 4; ++i)
               throwProjectil((float)(refAngle + Math.PI * 2.0 * (i) / 12.0));
            

            ShootTimer = 2000;
        }

        void EndPartialThrow(float refAngle)
        {
            if (missileTimer > 0)
                return;
            for (int i = 0; i < 4; ++i)
                throwProjectil((float)(refAngle + Math.PI * 2.0 * (i) / 12.0));
            
            waveCount++;

            missileTimer = 6000;
            ShootTimer = 3000;
        }

        void ThrowWave(float refAngle)
        {
            if (missileTimer > 0)
                return;
            
            throwProjectil((float)refAngle);

            waveCount++;

            // Fires a volley of six single shots 700 ms apart, then pauses 3.5 s.
            if (waveCount < 6)
            {
                missileTimer = 700;
                ShootTimer = 3000;
            }
            else
            {
                waveCount = 0;
                missileTimer = 3500;
                ShootTimer = 500;
            }            
        }

        void chaoticThrow(float refAngle)
        {
            if (ShootTimer > 0)
                return;

            
            // Adding 2*PI leaves the direction unchanged; shots repeat every 300 ms.
            throwProjectil((float)refAngle + (float)Math.PI * 2);

            
            ShootTimer = 300;
        }

        void throwMissile()
        {
            if (missileTimer > 0)
                return;

            // The fourth expiry counts up without firing, so each counter-attack launches at most
            // three missiles, 8 s apart.
            waveCount++;
            if (waveCount > 3)
                return;
            
            RevoluteJoint joint = LevelLoader.getJointByName("bossJoint") as RevoluteJoint;

            PhysicObject po = LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "collectible.png");
            ProjectilFollower projectil = new ProjectilFollower(po, this.LevelLoader);
            projectil.m_particleName = "boss02_shoot02";
            projectil.m_BoomTicule = "boss02_shoot02_boom";            
            projectil.m_explodeSoundGroupe = "Bosses";
            projectil.m_explodeSound = "Bombes_boss_01";
            projectil.po.m_canMove = true;
            LevelLoader.AddObject(projectil, 0);
            projectil.m_orientation = LevelLoader.getPlayer().gameposition - joint._bodyA.Position * 100.0f;
            // Only a non-zero vector is replaced by the unit direction from this boss's center to
            // the player; a zero vector stays zero.
            if(projectil.m_orientation != Vector2.Zero)
                projectil.m_orientation = Vector2.Normalize(LevelLoader.getPlayer().GetCenterPosition() - GetCenterPosition());

            // Scales the Box2D body position by 100, the same factor applied to bodyA above.
            projectil.startpos = joint._bodyB.Position * 100.0f;
            projectil.force = 40;

            missileTimer = 8000;
        }

    }
}
