/*
 * A boss with three lives that stays fixed in the level, throws trash bombs on timers in a pattern
 * chosen by its remaining life, and loses a life when the player touches its heart while preparing
 * a dash. Each update counts down bombTimer, refills the DyerView background's animation queue,
 * plays any pending explosion, runs any pending one-shot field simulation, then calls the attack
 * routine for the current life. Every spawn routine passes the same bombTimer gate: it fires only
 * once the timer is zero or below, and the attack routine then sets the next delay.
 * onEnteringHeart and onInitPhase are the public entry points; they change m_life, PhaseZeroEnded,
 * needSpawnSimulation and bombTimer, which update reads on the next frame. Boss animations are
 * copied onto the backBoss background so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Engine.Script;
using DrateLin.Actor.Players;
using DrateLin.Actor.Enemies.Projectile;
using DrateLin.Engine.Background;
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Actor.Enemies.Boss
{
    class BossTrilab : GameObject
    {
        #region attribut
        /// <summary>
        /// Remaining lives, which also pick the attack: 3 uses AttackMode6 or AttackMode5, 2 uses
        /// AttackMode2, 1 uses AttackMode8, and 0 uses no attack.
        /// </summary>
        public int m_life = 3;
        /// <summary>
        /// Milliseconds until the next spawn is allowed; spawning is possible whenever this is zero
        /// or negative.
        /// </summary>
        public int bombTimer = 0;
        /// <summary>
        /// Number of bomb waves spawned so far; the attack routines take it modulo a cycle length
        /// to place the next bomb.
        /// </summary>
        public int elementCounter = 0;
        /// <summary>
        /// Milliseconds added up over every update; this class never resets it, and AttackMode3
        /// reads it to sweep its spawn point.
        /// </summary>
        public int TotalPhaseTime = 0;
        /// <summary>
        /// One-shot flag set by onEnteringHeart; update consumes it through playBoomAnim on the
        /// next frame.
        /// </summary>
        public bool MustExplode = false;
        /// <summary>
        /// Pending field simulation: 0 means none, and 1, 2 or 3 pick simulatePhase1, 2 or 3, each
        /// of which clears it after running.
        /// </summary>
        public int needSpawnSimulation = 0;
        /// <summary>
        /// At three lives, 0 selects AttackMode6 and any other value selects AttackMode5.
        /// </summary>
        public int PhaseZeroEnded = 0;
        #endregion
        #region Creation
        public BossTrilab(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            // The boss never moves by physics; only its bombs do.
            po.m_canMove = false;
        }

        public override void intialise()
        {
            base.intialise();
            // The center is set half the primitive's height below its Y, so the primitive's Y is
            // taken as its top edge.
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            playBossAnimation("static_normal");

            // Collisions are switched off; the player's hits reach the boss only through
            // onEnteringHeart.
            cSolver.m_collidWith = COLLID_WITH.NOTHING;
            cSolver.m_Restitution = COLLID_WITH.NOTHING;
            // The draft stays inactive during the fight; onEnteringHeart turns it back on at the
            // final hit.
            LevelLoader.getDraftByName("BossDraft").m_Activable = false;
        }

        #endregion

        #region checkcollid
        public override Rectangle GetPrimitive()
        {
            // Only the upper half of the physic object's height is used as the boss's rectangle,
            // anchored at gameposition.
            Rectangle rec = new Rectangle((int)gameposition.X, (int)gameposition.Y, po.primitive.Width, po.primitive.Height / 2);
            return rec;
        }
        #endregion

        #region rendering

        protected override void SetGfxParams(RenderManager renderManager)
        {
            // A mirrored X scale flips the sprite, so the art is drawn facing left by default.
            Vector2 scale = Vector2.One * renderManager.Camera.m_ResolutionZoom;

            #region Sens
            if (po.m_direction == Direction.Right)
            {
                scale.X = scale.X * -1;
            }
            #endregion
            #region Position
            Vector2 currentPosition = GetCenterPosition();

            if (po.m_State == PlayerStates.Crouching)
            {
                // A crouching state lowers the drawn position by the primitive's height.
                currentPosition -= GetPrimitive().Height * Vector2.UnitY;
            }

            Vector2 AreaSize = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale;
            Vector2 center = AreaSize / 2;
            // The camera Y is negated before subtracting, then zoomed and shifted to the screen
            // center; for example, with the camera at (100, 50), the world point (100, -50) lands
            // exactly on the screen center.
            Vector2 position = (currentPosition - renderManager.Camera.Position * new Vector2(1, -1)) * renderManager.Camera.m_ResolutionZoom + center;
            #endregion
            #region set
            m_apm.SetRotation(angle);
            m_apm.SetScale(scale.X, scale.Y);
            m_apm.SetPosition(position.X, position.Y);
            #endregion
        }
        #endregion

        private void playBossAnimation(string anim)
        {
            m_apm.SetAnimation(anim, true);
            // The backBoss background plays the same animation name, so both assets must define
            // every name passed here.
            LevelLoader.getBgByName("backBoss").m_apm.SetAnimation(anim, true);
        }

        public override bool IsInFrustrum(RenderManager renderManager)
        {
            // Always reports visible, so the boss is drawn wherever the camera is.
            return true;
        }

        #region antidraft
        private void updateScreen()
        {
            AnimBackground backScreen = LevelLoader.getBgByName("DyerView") as AnimBackground;

            if (backScreen != null && m_life > 0)
            {
                // The queue is refilled only when it is empty and the boss is alive.
                if (backScreen.preparAnim.Count < 1)
                {
                    List<string> prepaAnimBox = new List<string>();
                    prepaAnimBox.Add("classic_static_motion1");
                    prepaAnimBox.Add("classic_static_motion2");
                    prepaAnimBox.Add("classic_static_motion3");

                    // Shuffle: each pass moves the entry at a random index r out of the box and
                    // into the queue, and the box shrinks from 3 to 1 to match the bound i passed
                    // to RandomBetween.
                    for (int i = 3; i > 0; i--)
                    {
                        int r = (int)FlynTools.RandomBetween(0, i);
                        backScreen.preparAnim.Add(prepaAnimBox[r]);
                        prepaAnimBox.RemoveAt(r);
                    }
                }
            }


        }
        #endregion
        #region update

        public override void update(GameTime dt)
        {
            base.update(dt);
            updateScreen();
            // ElapsedGameTime.Milliseconds is only the milliseconds part of the TimeSpan, so it
            // matches the frame length only for frames shorter than one second.
            bombTimer -= dt.ElapsedGameTime.Milliseconds;
            TotalPhaseTime += dt.ElapsedGameTime.Milliseconds;

            // The explosion is played before the attack switch, so m_life has already been
            // decremented by onEnteringHeart when playBoomAnim reads it.
            if (MustExplode)
            {
                playBoomAnim();
            }

            // Simulations run before the attack switch, so when bombTimer is zero or below a
            // simulated field and a regular spawn can both happen in the same frame.
            if (needSpawnSimulation > 0)
            {
                switch (needSpawnSimulation)
                {
                    case 1:
                        simulatePhase1();
                        break;
                    case 2:
                        simulatePhase2();
                        break;
                    case 3:
                        simulatePhase3();
                        break;
                }
            }

            switch (m_life)
            {
                case 3:
                    if (PhaseZeroEnded == 0)
                        AttackMode6();
                    else
                        AttackMode5();
                    break;
                case 2:
                    AttackMode2();
                    break;
                case 1:
                    AttackMode8();
                    break;
            }

            updateAnimationEngine();
        }

        private void updateAnimationEngine()
        {
            // Transitions happen only when a clip reaches its last frame: an explosion clip then
            // settles into its matching static loop, and the death clip into the dead loop.
            if (m_apm.IsLastFrame)
            {
                String animTerminee = m_apm.GetCurrentAnimationName();

                if (animTerminee.CompareTo("explode_bulle1") == 0)
                {
                    m_apm.SetAnimation("static_bulle1", true);
                    LevelLoader.getBgByName("backBoss").m_apm.SetAnimation("static_normal", true);
                }

                if (animTerminee.CompareTo("explode_bulle2") == 0)
                {
                    m_apm.SetAnimation("static_bulle2", true);
                    LevelLoader.getBgByName("backBoss").m_apm.SetAnimation("static_normal", true);
                }

                if (animTerminee.CompareTo("explode_bulle3") == 0 || animTerminee.CompareTo("static_death") == 0)
                {
                    m_apm.SetAnimation("dead", true);
                    LevelLoader.getBgByName("backBoss").m_apm.SetAnimation("dead", true);
                }
            }
        }
        #endregion
        public void initialisePhase()
        {
        }

        private void AttackMode3()
        {
            int spawnChoice = (int)FlynTools.RandomBetween(0, 4);
            bool spawned = false;
            // The X offset swings between -500 and 500 around BossCenter with a period of 2π
            // seconds of TotalPhaseTime.
            Vector2 localSpawn = new Vector2((float)(500 * Math.Cos(TotalPhaseTime / 1000.0f)), 0);
            Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();

            switch (spawnChoice)
            {
                case 0:
                    spawned = spawnL(worldSpawn + localSpawn, Vector2.Zero);
                    break;
                case 1:
                    spawned = spawnT(worldSpawn + localSpawn, Vector2.Zero);
                    break;
                case 2:
                    spawned = spawnS(worldSpawn + localSpawn, Vector2.Zero);
                    break;
                case 3:
                    spawned = spawnLine(worldSpawn + localSpawn, Vector2.Zero);
                    break;
            }

            if (spawned)
            {
                bombTimer = 3000;
            }
        }

        private void AttackMode2()
        {
            Vector2 worldEnd = LevelLoader.getWorldTag("noSpawnPhase1").getposition();
            int spawnChoice = (int)FlynTools.RandomBetween(0, 3);
            bool spawned = false;
            // The counter modulo 4, with 3 folded back to 1, gives the sequence 0, 1, 2, 1, so
            // bombs land at X offsets -790, -290, 210, -290 and then repeat.
            int counterMod4 = elementCounter % 4;

            if (counterMod4 == 3)
                counterMod4 = 1;

            Vector2 localSpawn = new Vector2(-790 + 500 * counterMod4, 0);
            Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();

            spawned = singleBombWave(worldSpawn + localSpawn, Vector2.Zero);

            if (spawned)
            {
                bombTimer = 3000;
            }
        }

        private void AttackMode1()
        {
            Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();

            int diag = -300;
            // For counters 0 to 3 the X offset starts at -300, and for 4 and above it starts at 0;
            // for example counter 0 gives (-300, -128), counter 4 gives (256, 0) and counter 7
            // gives (448, -96).
            int yDiag = Math.Abs(4 - elementCounter);

            if (elementCounter > 3)
            {
                diag = 0;
            }

            if (singleBombWave(worldSpawn + new Vector2(diag + elementCounter * 64, -32 * yDiag), Vector2.Zero))
            {
                // The counter was already incremented, so the 3000 ms pause follows the 4th and
                // 8th bombs; between those, bombTimer is not reset and a bomb spawns every frame.
                if (elementCounter % 4 == 0)
                {
                    bombTimer = 3000;
                }

                // This wraps the counter to 0–7 so the diagonal pattern repeats.
                elementCounter %= 8;
            }
        }

        private void AttackMode5()
        {
            // No bomb is spawned while the noSpawnPhase1 tag's Y is greater than the player's
            // center Y.
            if (LevelLoader.getWorldTag("noSpawnPhase1").getposition().Y > LevelLoader.m_Player.GetCenterPosition().Y)
                return;
            Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();

            int startX = 550;

            // X steps left by 128 from 550, so counter values 0 to 11 give offsets 550 down to
            // -858.
            if (singleBombWave(worldSpawn + new Vector2(startX - elementCounter % 12 * 128, 0), Vector2.Zero))
            {
                // The check runs after the increment, so the 12th bomb of a row (at -858) is
                // followed by a 5000 ms pause and every other bomb by 600 ms.
                if (elementCounter % 12 == 0)
                {
                    bombTimer = 5000;
                }
                else
                {
                    bombTimer = 600;
                }
            }
        }
        private void AttackMode6()
        {

            Vector2 worldSpawn = LevelLoader.getWorldTag("initPhase").getposition();

            int startX = -600;


            // Four bombs step right by 128 from -600 (to -472, -344 and -216) relative to the
            // initPhase tag; the 4th is followed by a 5000 ms pause.
            if (singleBombWave(worldSpawn + new Vector2(startX + elementCounter % 4 * 128, 0), Vector2.Zero))
            {
                if (elementCounter % 4 == 0)
                {
                    bombTimer = 5000;
                }
                else
                {
                    bombTimer = 600;
                }
            }
        }

        private void AttackMode4()
        {
            int spawnChoice = (int)FlynTools.RandomBetween(0, 4);
            bool spawned = false;
            int counterMod4 = elementCounter % 4;

            if (counterMod4 == 3)
                counterMod4 = 1;

            Vector2 localSpawn = new Vector2(70, 0);
            Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();

            // Each bomb of the shape gets the same random horizontal direction.
            Vector2 dir = new Vector2(FlynTools.RandomBetween(-1, 1), 0);

            switch (spawnChoice)
            {
                case 0:
                    spawned = spawnL(worldSpawn + localSpawn, dir);
                    break;
                case 1:
                    spawned = spawnT(worldSpawn + localSpawn, dir);
                    break;
                case 2:
                    spawned = spawnS(worldSpawn + localSpawn, dir);
                    break;
                case 3:
                    spawned = spawnLine(worldSpawn + localSpawn, dir);
                    break;
            }

            if (spawned)
            {
                bombTimer = 3000;
            }
        }

        private void AttackMode7()
        {
            int spawnChoice = (int)FlynTools.RandomBetween(0, 4);
            bool spawned = false;
            // Alternates 0 and 1: the spawn X becomes -300 or 200, and the direction is shifted by
            // -0.25 or +0.25.
            int counterMod4 = elementCounter % 2;

            Vector2 localSpawn = new Vector2(-300 + 500 * counterMod4, 0);
            Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();
            Vector2 dir = new Vector2(FlynTools.RandomBetween(-1, 1) - .25f + .5f * counterMod4, 0);

            System.Console.WriteLine(dir.X);
            switch (spawnChoice)
            {
                case 0:
                    spawned = spawnL(worldSpawn + localSpawn, dir);
                    break;
                case 1:
                    spawned = spawnT(worldSpawn + localSpawn, dir);
                    break;
                case 2:
                    spawned = spawnS(worldSpawn + localSpawn, dir);
                    break;
                case 3:
                    spawned = spawnLine(worldSpawn + localSpawn, dir);
                    break;
            }

            if (spawned)
            {
                bombTimer = 3000;
            }
        }

        private void AttackMode8()
        {
            int spawnChoice = (int)FlynTools.RandomBetween(0, 4);
            bool spawned = false;
            int counterMod4 = (elementCounter % 2);
            // Maps 0 to -1 and 1 to 1, since (int)(2 × -0.5) = -1 and (int)(2 × 0.5) = 1.
            counterMod4 = (int)(2 * (counterMod4 - 0.5));

            // The base X is -400 or 200 before the random offset is added.
            Vector2 localSpawn = new Vector2(-100 + 300 * counterMod4 + FlynTools.RandomBetween(-150, 300), 0);
            Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();
            Vector2 dir = new Vector2(FlynTools.RandomBetween(-1, 1) - .25f + .5f * counterMod4, 0);

            // Multiplying dir by 0 passes a zero direction.
            spawned = singleBombWave(worldSpawn + localSpawn, 0 * dir);

            if (spawned)
            {
                bombTimer = 2000;
            }
        }


        public void spawnBomb(Vector2 spawnPosition, Vector2 direction)
        {
            // Each bomb is a new 64×64 physic object with the trash texture, wrapped in a
            // SlowBombs and added to the level.
            PhysicObject piledeschet = LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "Boss_Ywok_dechet.png");
            piledeschet.BackPlayer = false;
            SlowBombs trashBomb = new SlowBombs(piledeschet, LevelLoader);
            trashBomb.po.m_canMove = true;
            trashBomb.po.teinte = Color.White;
            trashBomb.m_explodeSound = "Boss_03_explosion_trashcan";
            trashBomb.m_explodeSoundGroupe = "Bosses";
            LevelLoader.AddObject(trashBomb, 0);
            // The start position, direction and force are set after AddObject, on the same
            // instance the level now holds.
            trashBomb.startpos = spawnPosition;
            trashBomb.ForceDirection = direction;
            trashBomb.force = 2.0f;
            trashBomb.m_lifeTime = 100000;
        }

        public bool singleBombWave(Vector2 spawnPosition, Vector2 direction)
        {

            // The shared spawn gate; this routine and the four shape routines never set bombTimer
            // themselves, so the caller decides the next delay.
            if (bombTimer > 0)
                return false;
            spawnBomb(spawnPosition, direction);
            // Each wave counts once, even when a shape spawns four bombs.
            elementCounter++;

            return true;

        }

        public bool spawnT(Vector2 spawnPosition, Vector2 direction)
        {
            if (bombTimer > 0)
                return false;

            spawnBomb(spawnPosition, direction);
            // Four bombs: two at the ends, 196 apart on the base row, and two between them raised
            // by 64.
            spawnBomb(spawnPosition + new Vector2(64, 64), direction);
            spawnBomb(spawnPosition + new Vector2(128, 64), direction);
            spawnBomb(spawnPosition + new Vector2(196, 0), direction);
            elementCounter++;

            return true;
        }

        public bool spawnL(Vector2 spawnPosition, Vector2 direction)
        {
            if (bombTimer > 0)
                return false;

            spawnBomb(spawnPosition, direction);
            // The same end points as spawnT, with the middle pair offset by -64 in Y instead.
            spawnBomb(spawnPosition + new Vector2(64, -64), direction);
            spawnBomb(spawnPosition + new Vector2(128, -64), direction);
            spawnBomb(spawnPosition + new Vector2(196, 0), direction);
            elementCounter++;

            return true;
        }

        public bool spawnS(Vector2 spawnPosition, Vector2 direction)
        {
            if (bombTimer > 0)
                return false;

            spawnBomb(spawnPosition, direction);
            // A diamond: the base, one bomb above it, one below it, and one 128 to the right.
            spawnBomb(spawnPosition + new Vector2(64, -64), direction);
            spawnBomb(spawnPosition + new Vector2(64, 64), direction);
            spawnBomb(spawnPosition + new Vector2(128, 0), direction);
            elementCounter++;

            return true;
        }


        public bool spawnLine(Vector2 spawnPosition, Vector2 direction)
        {
            if (bombTimer > 0)
                return false;

            spawnBomb(spawnPosition, direction);
            // The second column holds two stacked bombs at -64 and -128.
            spawnBomb(spawnPosition + new Vector2(64, -128), direction);
            spawnBomb(spawnPosition + new Vector2(64, -64), direction);
            spawnBomb(spawnPosition + new Vector2(128, 0), direction);
            elementCounter++;

            return true;
        }

        public void onEnteringHeart()
        {
            Ywok player = LevelLoader.m_Player as Ywok;

            if (player == null)
                return;

            // Only a player in the PrepareDash state damages the boss; any other contact hurts the
            // player instead.
            if (player.po.m_State == PlayerStates.PrepareDash)
            {
                AudioEngine.PlayFx("Bosses", "Boss_03_explosion_ampoule", false);
                playexplodeTicules();

                // These checks read m_life before it is decremented further down, so exactly one
                // branch runs for each hit.
                if (m_life == 3)
                {
                    LevelLoader.GameContext.setParameter("Pet", 0f);
                    LevelLoader.m_remoteLoadGroup.Add(3);
                }
                if (m_life == 2)
                {
                    LevelLoader.m_remoteLoadGroup.Add(2);
                    PhaseZeroEnded = 1;

                }
                if (m_life == 1)
                {
                    LevelLoader.getDraftByName("BossDraft").m_Activable = true;
                    // On the last hit the draft is re-enabled and switched to the vision other
                    // than the old one.
                    LevelLoader.getDraftByName("BossDraft").OnSwitch(LevelLoader.GameContext.getOtherVision(LevelLoader.GameContext.OldVision));

                }

                // The 3100 ms freeze matches the duration passed to the FixCamera script below.
                player.FreezeControl = 3100;

                Vector2 respawnPosition = LevelLoader.getWorldTag("respawnAfterHit").getposition();
                MustExplode = true;
                // The decrement comes after MustExplode is set, so the next update plays the
                // explosion for the new life count.
                m_life--;
                string[] Message = { "FixCamera", "BossCenter", "3100" };

                ScriptInstance s;
                s = LevelLoader.getScript(Message[0]);
                ScriptManager.RunOnly(s, Message);

                player.speed = 10 * Vector2.UnitY;
                player.SetTPPosition(respawnPosition + 0 * new Vector2(-350, 500));
                player.po.m_State = PlayerStates.Standing;
                // The field is cleared, and the 5000 ms delay gives the player time before the
                // next phase's first spawn.
                killAllBombs();
                bombTimer = 5000;
            }
            else
            {
                player.onHit();
            }
        }

        private void playexplodeTicules()
        {

            // The script name is passed as the first element along with the BossCenter tag.
            string[] Message = { "KillBossTrilab", "BossCenter" };

            ScriptInstance s;
            s = LevelLoader.getScript(Message[0]);
            ScriptManager.RunOnly(s, Message);

        }

        private void playBoomAnim()
        {
            // At zero lives the death animations play, and the DyerView queue is replaced with the
            // dead clip so updateScreen no longer refills it.
            if (m_life == 0)
            {
                m_apm.SetAnimation("static_death", true);
                LevelLoader.getBgByName("backBoss").m_apm.SetAnimation("static_death", true);
                LevelLoader.getBgByName("DyerView").m_apm.SetAnimation("classic_static_death", true);

                AnimBackground backScreen = LevelLoader.getBgByName("DyerView") as AnimBackground;

                backScreen.preparAnim.Clear();
                backScreen.preparAnim.Add("classic_dead");

                MustExplode = false;
            }
            else
            {
                // The clip suffix is 3 minus the remaining lives: 2 lives play explode_bulle1 and
                // 1 life plays explode_bulle2.
                m_apm.SetAnimation("explode_bulle" + (3 - m_life), true);

                MustExplode = false;
            }
        }

        public void killAllBombs()
        {
            foreach (GameObject o in LevelLoader.m_allObj)
            {
                SlowBombs b = o as SlowBombs;
                if (b != null)
                {
                    // Every SlowBombs in the level gets a negative lifetime, not just those
                    // spawned by this boss.
                    b.m_lifeTime = -1;
                }
            }
        }

        internal void onInitPhase(int value)
        {
            // Value 1 is ignored unless the boss still has all three lives.
            if (m_life != 3 && value == 1)
                return;

            // Repeating the current value does nothing, so only a change of value resets the timer
            // and queues a simulation.
            if (value != PhaseZeroEnded)
            {
                bombTimer = 0;
                PhaseZeroEnded = value;

                if (value == 1)
                {
                    if (m_life == 3)
                    {
                        needSpawnSimulation = 1;
                    }
                    if (m_life == 2)
                    {
                        needSpawnSimulation = 2;
                    }
                    if (m_life == 1)
                    {
                        needSpawnSimulation = 3;
                    }

                }
                else
                {
                    // Leaving the zero phase at three lives clears the bombs instead of
                    // simulating.
                    if (m_life == 3)
                    {
                        killAllBombs();
                    }
                    if (m_life == 2)
                    {
                        needSpawnSimulation = 2;
                    }
                    if (m_life == 1)
                    {
                        needSpawnSimulation = 3;
                    }
                }


                // At three lives the counter restarts, so the simulated 12 bombs bring it back to
                // a multiple of 12 and AttackMode5 starts its row at 550.
                if (m_life == 3)
                {
                    bombTimer = 0;
                    elementCounter = 0;
                }
            }

        }

        private void simulatePhase1()
        {
            // Twelve bombs match one full AttackMode5 row, spread upward by 64 each, from (550,
            // 1000) down to (-858, 296) relative to BossCenter; none of them spawn if bombTimer is
            // above zero.
            for (int i = 0; i < 12; i++)
            {
                Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();
                int startX = 550;
                singleBombWave(worldSpawn + new Vector2(startX - i * 128, 1000 - 64 * i), Vector2.Zero);
            }

            needSpawnSimulation = 0;

        }

        private void simulatePhase2()
        {
            for (int i = 0; i < 6; i++)
            {

                int spawnChoice = (int)FlynTools.RandomBetween(0, 4);
                bool spawned = false;
                int counterMod4 = i % 4;

                if (counterMod4 == 3)
                    counterMod4 = 1;

                // Uses the same X cycle as AttackMode2 (-790, -290, 210, -290…), with Y rising
                // from 300 by 400 for each bomb.
                Vector2 localSpawn = new Vector2(-790 + 500 * counterMod4, 300 + 400 * i);
                Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();

                spawned = singleBombWave(worldSpawn + localSpawn, Vector2.Zero);
            }

            needSpawnSimulation = 0;
        }

        private void simulatePhase3()
        {
            for (int i = 0; i < 6; i++)
            {

                int spawnChoice = (int)FlynTools.RandomBetween(0, 4);
                bool spawned = false;
                int counterMod4 = (i % 2);
                // Alternates -1 and 1, as in AttackMode8, with Y rising from 400 by 400 for each
                // bomb.
                counterMod4 = (int)(2 * (counterMod4 - 0.5));

                Vector2 localSpawn = new Vector2(-100 + 300 * counterMod4 + FlynTools.RandomBetween(-150, 300), 400 + 400 * i);
                Vector2 worldSpawn = LevelLoader.getWorldTag("BossCenter").getposition();
                Vector2 dir = new Vector2(FlynTools.RandomBetween(-1, 1) - .25f + .5f * counterMod4, 0);


                spawned = singleBombWave(worldSpawn + localSpawn, 0 * dir);
            }

            // The flag is cleared even if the bombTimer gate blocked every spawn.
            needSpawnSimulation = 0;
        }

    }
}
