/*
 * Drives a three-phase chase boss. Each update it runs its animation state machine and discards
 * spawned blocks that are far away. While running, it pushes itself along X away from the player
 * and hurts the player if they fall more than 1280 units behind. A shared countdown, spawnTimer,
 * drains faster the closer the player is; when it goes negative, the phase's spawn routine clones
 * a template block at the boss center. ActivatePhase starts a run and makes the phase's boss shape
 * solid, while onChoc stops the run and requests a stun animation. A player hit in the ATTACKED
 * state triggers onHit, whose explode animation, once finished, either breaks that phase's walls
 * and drops the boss or starts the death sequence that runs the EndLevel script.
 */
using System;
using System.Collections.Generic;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.ToMapParticule;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Players;
using ScaleformNet;

using DrateLin.Engine.Script;

namespace DrateLin.Actor.Enemies.Boss
{
    class BossElectri :GameObject
    {
        /// <summary>
        /// Set by ActivatePhase and cleared by onChoc or by the player's death; update applies the
        /// chase force and calls executeIA only while it is true.
        /// </summary>
        public bool runing;
        /// <summary>
        /// Overwritten in intialise from the object's group. Values 3, 2 and 1 select phases 1, 2
        /// and 3, and 4 - m_life is the suffix used in animation, tag, shape and object names.
        /// </summary>
        public int m_life = 3;
        public BossState m_state;
        /// <summary>
        /// Position in the current phase's spawn sequence. spawnObj increments it, and it is reset
        /// to 0 at the end of a phase 2 or phase 3 cycle and when the player dies.
        /// </summary>
        public int SpawnCount;
        /// <summary>
        /// Secondary animation drawn 1450 scaled units horizontally from the boss, on the side that
        /// flips in phase 2.
        /// </summary>
        public GFXAnimation m_macadameuse;
        public GFXAnimation m_Emotes;
        /// <summary>
        /// Point the secondary animation is drawn from. It is refreshed to the boss center only on
        /// updates that get past the stun and broken checks, so it stays put while the boss is
        /// stunned or falling.
        /// </summary>
        public Vector2 macadameuseposition;
        private ParticleGameSystem runTicule;
        private ParticleGameSystem macadamRunTicle;


        /// <summary>
        /// Countdown that update reduces by 45, 30, 90 or 240 per frame, depending on the
        /// horizontal distance to the player. A phase spawns only once it is below zero, and each
        /// spawn reloads it.
        /// </summary>
        public int spawnTimer = 1000;
        public bool hitable = false;
        /// <summary>
        /// Never reset here, so it keeps spawned object names distinct across phases and cycles.
        /// </summary>
        public int globalSpawnCount = 0;
        /// <summary>
        /// Blocks spawned by this boss. update breaks and removes any farther than 1280 units, and
        /// ActivatePhase clears the list without breaking them.
        /// </summary>
        public List<BossElectriBlocks> m_Blocks = new List<BossElectriBlocks>();
        /// <summary>
        /// Set by spawnObj when the emote layer is blank; consumed when the main animation reaches
        /// its last frame, which starts the creation emote.
        /// </summary>
        public bool needCreateEmote = false;
        
        public BossElectri(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            // Marks the underlying physics object as movable and not placed behind the player.
            po.m_canMove = true;
            po.BackPlayer = false;
        }
        public override void intialise()
        {
            base.intialise();
            // Centers the body from the editor rectangle: X plus half the width, Y minus half the
            // height.
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            cSolver.m_Restitution = COLLID_WITH.PLAYER | COLLID_WITH.GROUNDSHAPE;
            cSolver.m_collidWith = COLLID_WITH.GROUNDSHAPE  |  COLLID_WITH.GROUNDSHAPEOUT;

            // At fixture level the boss belongs to GROUNDSHAPEOUT, and its mask is DEFAULT with
            // the GROUNDSHAPE bit cleared.
            m_fixture._filter.categoryBits = (ushort)COLLID_WITH.GROUNDSHAPEOUT;
            m_fixture._filter.maskBits = (ushort)(COLLID_WITH.DEFAULT & ~COLLID_WITH.GROUNDSHAPE);
            // High linear damping makes the boss slow quickly whenever update stops applying the
            // chase force.
            m_body._linearDamping = 10;


            m_state = BossState.BAD;
           
            m_life = 13 - (po.m_groupe);// 3 phase gestion des groupes de pb
            SpawnCount = 0;
            spawnTimer = 1800;

            // Phase 2 starts with a longer countdown: 12000 goes negative after about 51 frames at
            // 240 per frame, or 267 frames at 45.
            if (m_life == 2)
            {
                spawnTimer = 12000;
                
            }
            //spawn base
            m_apm.SetAnimation("classic_loop", true);
            m_Emotes.SetAnimation("classic_blank",true);
            m_macadameuse.SetAnimation("classic_loop", true);



            // Opens the phase's border: tag b{phase}bis stops limiting the level bounds, e.g.
            // group 10 gives m_life 3 and tag b1bis. updateStateEngine turns the limit back on
            // when that phase's bulb explodes.
            if (LevelLoader.getWorldTag("b" + (4 - m_life) + "bis") != null) //si ya un tag
            {
                LevelLoader.getWorldTag("b" + (4 - m_life) + "bis").BorderLimit = false;
                LevelLoader.recalculeBoundinLevel();
            }
        }

        public override void update(GameTime dt)
        {
            // The state machine runs before the BROKEN_END check, so animation transitions are
            // still processed in that state.
            updateStateEngine();

            if (m_state == BossState.BROKEN_END)
            {
                return;
            }
            
            base.update(dt);
            // Both extra animations advance by the frame's milliseconds converted to seconds.
            m_macadameuse.Advance((float)dt.ElapsedGameTime.Milliseconds / 1000.0f);
            m_Emotes.Advance((float)dt.ElapsedGameTime.Milliseconds / 1000.0f);

            //cleaner
            List<BossElectriBlocks> blocks = new List<BossElectriBlocks>();
            // Iterates a copy so blocks can be removed from m_Blocks inside the loop.
            blocks.AddRange(m_Blocks);
            foreach (BossElectriBlocks block in blocks)
            {
                // Blocks more than 1280 units from the boss (the same distance at which a trailing
                // player is hit) are broken and forgotten.
                if (((Position - block.Position).Length() > 1280f))
                {
                    block.onbreakblock();
                    m_Blocks.Remove(block);
                }
            }
            blocks.Clear();


            // onChoc only sets a flag; the switch to the stun animation happens here, inside
            // update.
            if (mustPlayChocAnim)
            {
                playChoc();
                mustPlayChocAnim = false;
            }
            // STUN and BROKEN both stop chasing and spawning. BROKEN also pushes the boss along +Y
            // with a force proportional to mass, i.e. a constant acceleration of 100.
            if (m_state == BossState.STUN)
            {
                return;
            }
            if (m_state == BossState.BROKEN)
            {
                applyForce(Vector2.UnitY * 100f * m_body._mass);
                return;
            }

            macadameuseposition = GetCenterPosition();
            // On player death a running phase is stopped: ambiance goes back to 1, both smoke
            // particles are killed and the spawn sequence restarts from 0. spawnTimer is left as
            // it is.
            if (LevelLoader.getPlayer().po.m_State == PlayerStates.DEATH)
            {
                if (runing==true)
                {
                    LevelLoader.GameContext.setParameter("Ambiance", 1);
                    runing = false;
                    ParticleManager.forceKillParticle(runTicule);
                    ParticleManager.forceKillParticle(macadamRunTicle);
                    SpawnCount = 0;
                }
            }
            //traine le boss
            Vector2 target = LevelLoader.m_Player.GetCenterPosition();
            // Per-frame step: 45 by default, 30 in phase 3 after more than 9 spawns, 90 within 640
            // units horizontally and 240 within 400. Later checks override earlier ones, so a
            // player 300 units away gives 240 even in phase 3.
            int distanceX = 45;
            if ((m_life == 1) && (SpawnCount > 9))
            {
                distanceX = 30;
            }
            if (Math.Abs(GetCenterPosition().X - target.X) < 640)
            {
                distanceX = 90;
            }
            if (Math.Abs(GetCenterPosition().X - target.X) < 400)
            {
                distanceX = 240;
            }



            // The timer drains even when not running. From 1800, it goes negative on the 8th frame
            // at 240 per frame, or on the 41st at 45.
            spawnTimer -=  distanceX;
            // The sign makes the force push away from the player: a boss left of the player
            // (negative difference) is pushed toward -X, so the boss stays ahead and the player
            // chases it.
            if (GetCenterPosition().X - target.X < 0)
            {
                distanceX *= -1;
            }

            if (runing)
            {
                // Scaling by mass gives the same acceleration whatever the body's mass.
                applyForce(Vector2.UnitX * distanceX * m_body._mass);
                // Falling more than 1280 units behind hurts the player on every such frame.
                if (Math.Abs(GetCenterPosition().X - target.X) > 1280f)
                {
                    LevelLoader.m_Player.onHit();
                }

                executeIA();
            }




        }
        /// <summary>
        /// Chains animations when they reach their last frame; the emote layer and the main layer
        /// are checked independently.
        /// </summary>
        void updateStateEngine()
        {
            if (m_Emotes.IsLastFrame)
            {
                string currentanim = m_Emotes.GetCurrentAnimationName();
                // The one-shot creation emote settles into the static emote.
                if (currentanim.CompareTo("classic_create")==0)
                {
                    m_Emotes.SetAnimation("classic_static", true);
                }
            }
            if (m_apm.IsLastFrame)
            {
                // A pending creation emote waits for the end of the current main animation cycle.
                if (needCreateEmote)
                {
                    m_Emotes.SetAnimation("classic_create", true);
                    needCreateEmote = false;
                }
                string currentanim = m_apm.GetCurrentAnimationName();
                // After the stun animation, the boss shows the bulb pose for the current phase,
                // e.g. classic_static_bulle2 when m_life is 2.
                if (currentanim.CompareTo("classic_chock")==0)
                {
                    m_apm.SetAnimation("classic_static_bulle" + (4 - m_life), true);
                    m_Emotes.SetAnimation("classic_static_bulle" + (4 - m_life), true);
                }
                // After death the boss stays on the dead pose and runs the EndLevel script,
                // passing the script name and 39 as arguments.
                if (currentanim.CompareTo("classic_death") == 0)
                {
                    m_apm.SetAnimation("dead", true);
                    m_Emotes.SetAnimation("classic_blank", true);

                    string[] args = { "EndLevel", "39" };
                    ScriptInstance t = LevelLoader.getScript(args[0]);
                    ScriptManager.RunOnly(t, args);

                    
                }

                // The explosion started by onHit has finished. In phases 1 and 2 the phase ends;
                // in phase 3 (m_life 1) the death animation starts.
                if (currentanim.CompareTo("classic_explode_bulle" + (4 - m_life)) == 0)
                {
                    if (m_life > 1)
                    {
                        
                        // The phase's boss shape stops colliding, undoing what ActivatePhase set
                        // up.
                        Box2D.net.Body shape = LevelLoader.getShape("ShapeBoss" + (4 - m_life));
                        ((groundShapeContactSolver)shape._userData).m_collidWith = COLLID_WITH.NONE;
                        ((groundShapeContactSolver)shape._userData).m_Restitution = COLLID_WITH.NONE;
                        ((groundShapeContactSolver)shape._userData).m_type = COLLID_WITH.NONE;

                        // BROKEN makes update push the boss along +Y every frame instead of
                        // chasing.
                        m_state = BossState.BROKEN;

                        // Every breakable object named bBoss{phase} is flagged to break; other
                        // objects with that name are skipped.
                        foreach (GameObject obj in LevelLoader.getObjectsByName("bBoss" + (4 - m_life)))
                        {
                            gameBreakable gmObj = obj as gameBreakable;
                            if (gmObj != null)
                            {
                                gmObj.m_mustBreak = true;
                            }
                        }
                        // Restores the border tag opened in intialise and recomputes the level
                        // bounds.
                        if (LevelLoader.getWorldTag("b" + (4 - m_life) + "bis") != null)
                        {
                            LevelLoader.getWorldTag("b" + (4 - m_life) + "bis").BorderLimit = true;
                            LevelLoader.recalculeBoundinLevel();
                        }
                        
                    }
                    else
                    {
                        // The end of this animation is handled by the classic_death branch above
                        // on a later frame.
                        m_apm.SetAnimation("classic_death", true);
                        m_Emotes.SetAnimation("classic_death", true);
                        AudioEngine.PlayFx("Bosses","Boss_04_death",false);
                    }
                }

                
                
            }
        }

        
        /// <summary>
        /// Set by onChoc and consumed by the next update.
        /// </summary>
        public bool mustPlayChocAnim=false;
        /// <summary>
        /// Switches all three animations to their crash poses and holds the boss in STUN; when the
        /// main layer ends, it moves to the bulb pose.
        /// </summary>
        void playChoc()
        {
            m_apm.SetAnimation("classic_chock", true);
            m_macadameuse.SetAnimation("classic_static", true);
            m_Emotes.SetAnimation("classic_chock", true);
            AudioEngine.PlayFx("Bosses","Boss_04_crash",false);
            m_state = BossState.STUN;
        }
        /// <summary>
        /// Never reports itself outside the view, whatever the camera position.
        /// </summary>
        public override bool IsInFrustrum(RenderManager renderManager)
        {
            return true;
        }
        /// <summary>
        /// Dispatches on m_life; any value other than 3, 2 or 1 does nothing.
        /// </summary>
        public override void executeIA()
        {

            switch (m_life)
            {
                case 3:
                    {
                        iaPhase1();
                        break;
                    }
                case 2:
                    {
                        iaPhase2();
                        break;
                    }
                case 1:
                    {
                        iaPhase3();
                        break;
                    }
            }
        }

        /// <summary>
        /// Phase 1 ends to the right: once the boss center passes the EndPhase1 tag, spawning stops
        /// and the boss is marked hitable.
        /// </summary>
        private void iaPhase1()
        {
            if (LevelLoader.getWorldTag("EndPhase1").getposition().X < GetCenterPosition().X)
            {
                hitable = true;
                return;
            }
            if (spawnTimer < 0)
            {
                SpawnObjPhase1();
            }
        }

        /// <summary>
        /// Phase 2 ends to the left, so the comparison is reversed: spawning stops once the boss is
        /// left of EndPhase2.
        /// </summary>
        private void iaPhase2()
        {
            
            if (LevelLoader.getWorldTag("EndPhase2").getposition().X > GetCenterPosition().X)
            {
                hitable = true;
                return;
            }
            if (spawnTimer < 0)
            {
                SpawnObjPhase2();
            }
        }

        /// <summary>
        /// Phase 3 ends like phase 1, to the right of EndPhase3, and uses the SpawnObjPhase4
        /// sequence.
        /// </summary>
        private void iaPhase3()
        {
            if (LevelLoader.getWorldTag("EndPhase3").getposition().X < GetCenterPosition().X)
            {
                hitable = true;
                return;
            }
            if (spawnTimer < 0)
            {
                SpawnObjPhase4();
            }
        }

        /// <summary>
        /// Starts the current phase's run. Blocks from a previous run are dropped from the list,
        /// not broken.
        /// </summary>
        public void ActivatePhase()
        {
            m_Blocks.Clear();
            runing = true;
            // sens mirrors the trailing smoke in phase 2, matching the flipped secondary animation
            // in SetGfxParams.
            int sens = 1;
            if (m_life == 2)
            {
                sens = -1;
            }
            // Positions are relative to gameposition. The first smoke sits at the bottom center of
            // the boss; the second is 1450 units toward -X (toward +X in phase 2) at the same
            // height.
            runTicule = ParticleManager.PlayParticle("boss04_smoke01", GetCenterPosition() - gameposition + new Vector2(0, GetPrimitive().Height / 2), (GameObject)this, 0f);
            macadamRunTicle = ParticleManager.PlayParticle("boss04_smoke02", GetCenterPosition() - gameposition - new Vector2(sens * 1450, -GetPrimitive().Height / 2), (GameObject)this, 0f);

            // Ambiance is 0 during a run; onChoc and the player-death path set it back to 1.
            LevelLoader.GameContext.setParameter("Ambiance", 0);
            // The phase's boss shape becomes solid and player-typed for the run; updateStateEngine
            // turns it off again when the bulb explodes.
            Box2D.net.Body shape = LevelLoader.getShape("ShapeBoss" + (4 - m_life)); 
            if (shape != null)
            {
                ((groundShapeContactSolver)shape._userData).m_collidWith = COLLID_WITH.DEFAULT;
                ((groundShapeContactSolver)shape._userData).m_Restitution = COLLID_WITH.DEFAULT;
                ((groundShapeContactSolver)shape._userData).m_type = COLLID_WITH.PLAYER;
            }
        }

        /// <summary>
        /// Only players matter: a player in the ATTACKED state hurts the boss, and any other player
        /// state hurts the player. Non-player objects also skip base.OnCollide.
        /// </summary>
        public override void OnCollide(GameObject obj)
        {
            Player player = obj as Player;
            if (player != null)
            {
                if (player.po.m_State == PlayerStates.ATTACKED)
                {
                    
                    onHit();
                    ParticleManager.PlayParticle("boss04_hit01", GetCenterPosition(), null, 0f, 2);
                }
                else
                {
                    obj.onHit();
                }

                base.OnCollide(obj);
            }
            return;

        }
        /// <summary>
        /// Starts the explosion for the current phase, e.g. classic_explode_bulle1 while m_life is
        /// 3, whose end updateStateEngine handles. Collision then covers only GROUNDSHAPEOUT, with
        /// restitution against the player.
        /// </summary>
        public override void onHit()
        {
            base.onHit();
            AudioEngine.PlayFx("Bosses","Boss_03_explosion_ampoule",false);
            m_apm.SetAnimation("classic_explode_bulle" + (4 - m_life), true);
            m_Emotes.SetAnimation("classic_explode_bulle" + (4 - m_life), true);
            cSolver.m_collidWith = COLLID_WITH.GROUNDSHAPEOUT;
            cSolver.m_Restitution = COLLID_WITH.PLAYER;
            
        }

        /// <summary>
        /// Clones the named template and its body shapes at the boss center plus the offsets,
        /// registers the copy with the level and m_Blocks, and advances both spawn counters.
        /// </summary>
        private B2GameObject spawnObj(string objName, int Xoffset = 0, int Yoffset = 0)
        {
            if (m_Emotes.GetCurrentAnimationName().CompareTo("classic_blank") == 0)
            {
                needCreateEmote = true;
            }
            // The copy takes the boss's group, a name built from the group and the global counter
            // (e.g. newobj100 for group 10 on the first spawn), the template's sprite and
            // sub-layer -1.
            B2GameObject blocOrigin = LevelLoader.getObjectByName(objName) as B2GameObject;
            Box2dObject newobj = blocOrigin.po.Clone() as Box2dObject;
            
            newobj.m_groupe = po.m_groupe;
            newobj.name = "newobj" + po.m_groupe + globalSpawnCount;
            newobj.sprite = blocOrigin.po.sprite;
            newobj.BackPlayer = true;
            newobj.m_subLayer = -1;
            newobj.position = GetCenterPosition() + new Vector2(Xoffset, Yoffset); ;

            // obj4 copies use the second burst effect; every other template uses the first.
            string blocoriginbact = "boss04_blocboom_01";
            if (objName.CompareTo("obj4")==0)
            {
                blocoriginbact = "boss04_blocboom_02";
            }
            BossElectriBlocks blocobj = new BossElectriBlocks(newobj, LevelLoader);
            blocobj.burstName = blocoriginbact;
          ParticleManager.PlayParticle("boss04_crache", GetCenterPosition() - gameposition - 0 * new Vector2(GetPrimitive().Width/4,0),(GameObject)this,0,0);
            LevelLoader.AddObject(blocobj);
            m_Blocks.Add(blocobj);




            // Each template body shape is cloned, shifted by the template-to-copy offset and
            // reparented by name. A template at (100,0) copied to (400,50) moves every vertex by
            // (300,50).
            foreach (BodyShape bs in LevelLoader.getBodyShape(objName))
            {
                BodyShape newbs = (BodyShape)bs.Clone();
                foreach (ToMapVertex tmv in newbs.vertex)
                {
                    tmv.position += newobj.position - blocOrigin.po.position;
                }
                newbs.parentName = newobj.name;
                LevelLoader.LSD.BodyShape.Add(newbs);
            }
            // Incremented after spawning, so a routine that resets the count to 0 before calling
            // spawnObj leaves it at 1.
            SpawnCount++;
            globalSpawnCount++;

            return blocobj;

        }
        private void SpawnObjPhase1()
        {
            // The first ten spawns repeat five steps. Steps 0-2 drop obj4 at heights 0, -25 and
            // -50 with a 1500 wait; step 3 drops it at -75 with 3800. Step 4 drops obj2 with
            // 4000+800*(SpawnCount-5), which is 3200 at count 4 and 7200 at count 9.
            if (SpawnCount < 10)
            {
                int phase = SpawnCount % 5;
                if ((SpawnCount + 1) % 5 == 0)
                {
                    spawnObj("obj2");
                    spawnTimer = 4000+(800*(SpawnCount-5));
                }
                else if (SpawnCount % 5 == 3)
                {
                    B2GameObject bloc1 = spawnObj("obj4", 0, -25 * phase);
                    (bloc1.po as Box2dObject).LinearDampling = 6f;
                    spawnTimer = 3800;
                }
                else
                {
                    B2GameObject bloc1 = spawnObj("obj4", 0, -25 * phase);
                    (bloc1.po as Box2dObject).LinearDampling = 6f;
                    spawnTimer = 1500;
                }
            }
            else
            {
                // From count 10 a four-step loop runs: steps 0 and 1 drop obj4 at -50 and -75 with
                // waits of 1250 and 3500; steps 2 and 3 drop it at 25 and 0 with lower damping and
                // waits of 1250 and 5500.
                int phase = (SpawnCount - 10) % 4;
                if (phase % 4 < 2)
                {

                    B2GameObject bloc1 = spawnObj("obj4", 0, -50 - (25 * phase));
                    (bloc1.po as Box2dObject).LinearDampling = 6f;
                    spawnTimer = 1250 + (2250 * phase);
                }
                else
                {
                    B2GameObject bloc1 = spawnObj("obj4", 0, 25 - (25 * (phase - 2)));
                    (bloc1.po as Box2dObject).LinearDampling = 3f;
                    spawnTimer = 1250 + (4250 * (phase - 2));
                }

            }
        }
        private void SpawnObjPhase2()
        {
            // Counts 0-4 drop obj4 every 1200 and count 5 waits 3000; count 6 drops obj3 at +250
            // with a 10000 wait. Because the reset is followed by spawnObj's increment, later
            // cycles start at count 1 and drop five obj4 instead of six.
            if (SpawnCount == 5)
            {
                spawnObj("obj4");
                spawnTimer = 3000;
            }
            else if (SpawnCount < 5)
            {
                spawnObj("obj4");
                spawnTimer = 1200;
            }
            else
            {
                SpawnCount = 0;
                spawnObj("obj3", 0, 250);
                spawnTimer = 10000;
            }
        }
        private void SpawnObjPhase4()
        {
            // Counts 0-1 and 3-5 drop obj4 at -25 every 1500 (damping 6, then 2), and count 2
            // spawns 24 units toward -X with a 2500 wait. Count 6 spawns at +25 with a 40000 wait,
            // and counts 7-11 spawn 200 units toward -X every 1300, with 3500 after count 11.
            if (SpawnCount < 6)
            {
                if (SpawnCount == 2)
                {
                    B2GameObject bloc1 = spawnObj("obj4", - 24);
                    (bloc1.po as Box2dObject).LinearDampling = 6f;
                    spawnTimer = 2500;
                }
                else
                {
                    if (SpawnCount > 2)
                    {
                        B2GameObject bloc1 = spawnObj("obj4", 0, -25);
                        (bloc1.po as Box2dObject).LinearDampling = 2f;
                        spawnTimer = 1500;
                    }
                    else
                    {
                        B2GameObject bloc1 = spawnObj("obj4", 0, -25);
                        (bloc1.po as Box2dObject).LinearDampling = 6f;
                        spawnTimer = 1500;
                    }
                }
            }
            else
            {
                if (SpawnCount == 6)
                {
                    B2GameObject bloc1 = spawnObj("obj4", 0, 25);
                    (bloc1.po as Box2dObject).LinearDampling = 2f;
                    spawnTimer = 40000;
                }
                else
                {

                    if (SpawnCount == 11)
                    {
                        spawnObj("obj4", -200);
                        spawnTimer = 3500;
                    }
                    else
                    {
                        if (SpawnCount > 6 && SpawnCount < 11)
                        {
                            spawnObj("obj4", -200);
                            spawnTimer = 1300;
                        }
                        else
                        {
                            if (SpawnCount == 12)
                            {
                                // After this reset spawnObj raises the count to 1, so neither
                                // check below matches and the next cycle resumes at count 1.
                                SpawnCount = 0;
                                spawnObj("obj3", -200);
                                spawnTimer = 3000;
                            }
                            if (SpawnCount == 13)
                            {
                                spawnObj("obj5", 0, -200);
                                spawnTimer = 2000;
                            }
                            else
                                if (SpawnCount > 13)
                                {
                                    spawnObj("obj5", 0, -200);
                                    spawnTimer = 2500;
                                }

                        }


                    }
                }
            }
        }

        /// <summary>
        /// Maps a world point to the screen: subtract the camera position with Y negated, scale by
        /// the zoom, then add half the scaled game area. The main and emote layers share that
        /// point, lowered by half the body height.
        /// </summary>
        protected override void SetGfxParams(RenderManager renderManager)
        {

            Vector2 scale = Vector2.One * renderManager.Camera.m_ResolutionZoom;
            //is left
            if (po.m_direction == Direction.LEFT)
                scale.X = -scale.X;
            Vector2 objectPosition = this.GetCenterPosition();
            // In the ZAW state the drawn point is shifted by one body height along -Y.
            if (po.m_State == PlayerStates.ZAW)
            {
                objectPosition -= GetPrimitive().Height * Vector2.UnitY;
            }
            Vector2 deltaPassingRatio = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2.0f;
            Vector2 samPosition = (objectPosition - renderManager.Camera.Position * new Vector2(1.0f, -1.0f)) * renderManager.Camera.m_ResolutionZoom
                    + deltaPassingRatio;

            m_apm.SetRotation(angle);
            m_apm.SetScale(scale.X, scale.Y);
            m_apm.SetPosition(samPosition.X, samPosition.Y + GetPrimitive().Height * renderManager.Camera.m_ResolutionZoom / 2.0f);

            m_Emotes.SetRotation(angle);
            m_Emotes.SetScale(scale.X, scale.Y);
            m_Emotes.SetPosition(samPosition.X, samPosition.Y + GetPrimitive().Height * renderManager.Camera.m_ResolutionZoom / 2.0f);

            // Reset so the secondary animation ignores the boss's facing direction.
            scale = Vector2.One * renderManager.Camera.m_ResolutionZoom;

            // In phase 2 the secondary animation faces the other way. Because its X offset is
            // scale.X*1450, it also moves to the other side of the boss.
            if (m_life == 2)
            {
                scale.X = -scale.X;
            }

            objectPosition = macadameuseposition;
            deltaPassingRatio = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2.0f;
            samPosition = (objectPosition - renderManager.Camera.Position * new Vector2(1.0f, -1.0f)) * renderManager.Camera.m_ResolutionZoom
                    + deltaPassingRatio;

            m_macadameuse.SetRotation(angle);
            m_macadameuse.SetScale(scale.X, scale.Y);
            m_macadameuse.SetPosition(samPosition.X - scale.X*1450, samPosition.Y + GetPrimitive().Height * renderManager.Camera.m_ResolutionZoom / 2.0f);
        }
        public void onChoc()
        {
            // Stops the run immediately but defers the stun animation to the next update.
            mustPlayChocAnim = true;
            runing = false;
            ParticleManager.forceKillParticle(macadamRunTicle);
            ParticleManager.forceKillParticle(runTicule);
            LevelLoader.GameContext.setParameter("Ambiance", 1);
        }

        public override Rectangle GetPrimitive()
        {
            // Built from gameposition and the editor size, so it follows the body rather than the
            // rectangle's stored origin.
            Rectangle resultRect = new Rectangle((int)gameposition.X,
                (int)gameposition.Y,
                po.primitive.Width,
                po.primitive.Height);
            return resultRect;
        }
        public override void Draw(RenderManager renderManager)
        {
            // Hiding skips only the base drawing; the secondary and emote animations still render.
            if (m_visible)
            {
                base.Draw(renderManager);
            }
            m_macadameuse.Render();
            m_Emotes.Render();
            // The render manager's draw and sampler state are re-initialised after the two
            // animation renders.
            renderManager.InitializeDraw();
            renderManager.ResetSamplerState();
        }

        internal void Disable(bool disable)
        {
            // Disabling hides the boss and limits collision to the player. Enabling restores the
            // values set in intialise, not those set by onHit.
            m_visible = !disable;
            if (disable)
            {
                cSolver.m_collidWith = COLLID_WITH.PLAYER;
                cSolver.m_Restitution = COLLID_WITH.PLAYER;
            }
            else
            {
                
                cSolver.m_Restitution = COLLID_WITH.PLAYER | COLLID_WITH.GROUNDSHAPE;
                cSolver.m_collidWith = COLLID_WITH.GROUNDSHAPE | COLLID_WITH.GROUNDSHAPEOUT;
            }
        }
    }
}
