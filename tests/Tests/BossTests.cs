/*
 * Plays the five boss levels and checks single boss rules, each test getting a disposable game
 * from GameHarness.Start(level) and driving it with key presses and frame runs through
 * GameHarness. Go, Console and Dash are the shared steering helpers: Go reads the player, the
 * projectiles and the falling blocks each frame and holds at most one arrow key. The level tests
 * loop over rounds, taking a snapshot of the boss's life or the death count before each round, so
 * that only real drops are recorded. The rule tests instead call boss methods directly (onHit,
 * StartPhase, onInitPhase) or set fields, then run one or a few frames and read the fields back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.net;
using DrateLin.Actor.Enemies.Boss;
using DrateLin.Actor.Enemies.Projectile;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.Script.TempScripts;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    /// <summary>
    /// The five bosses on their levels (8, 18, 28, 38, 48), played from the keyboard: each starts,
    /// attacks, loses its lives the way its code says and, beaten, runs the script that ends the
    /// level and leads to the level after the fight (x9); then the rules of their lives and phases.
    /// </summary>
    public class BossTests
    {
        /// <summary>
        /// Snapshots of this count let a Go loop stop as soon as the player has died once more.
        /// </summary>
        static int Deaths(DrateLin.Game game)
        {
            return game.GameContext.CurrentLevelContext.m_currentLevelDeathCount;
        }

        /// <summary>
        /// The player counts as dying while in BACKCHECKPOINT; Go's default goal and several waits
        /// require this to be over.
        /// </summary>
        static bool Dying(DrateLin.Game game)
        {
            return game.LevelContainer.m_Player.po.m_State == PlayerStates.BACKCHECKPOINT;
        }

        /// <summary>
        /// Walks to x (waiting out a death) until done: steps aside from the boss's shots, waits
        /// under a falling block and jumps a lying one. Runs each before every frame.
        /// </summary>
        static bool Go(DrateLin.Game game, float x, Func<bool> done = null, int frames = 1500, Action each = null)
        {
            var lc = game.LevelContainer;
            // The default goal is being within 15 units of x horizontally and not dying. For x =
            // 650, a player at 640 is done, but one at 630 is not.
            done = done ?? (() => Math.Abs(lc.m_Player.GetCenterPosition().X - x) < 15 && !Dying(game));
            // The arrow key now held, so that keys change only when the chosen move changes rather
            // than being pressed again every frame.
            Keys held = Keys.None;
            // The loop stops on the goal or after `frames` frames, whichever comes first; the
            // caller learns which from the returned value.
            for (int f = 0; f < frames && !done(); f++)
            {
                if (each != null)
                    each();
                Vector2 px = lc.m_Player.GetCenterPosition();
                // Zero inside the same 15-unit band as the goal, otherwise the sign of the gap.
                // For a player at 100 and x = 650, toward is +1.
                int toward = Math.Abs(px.X - x) < 15 ? 0 : Math.Sign(x - px.X);
                // The move (toward x, stay, right, left) keeping farthest from the shots over the next half second.
                var shots = lc.m_allObj.OfType<BaseProjectile>().Where(s => (s is HitProjectile || s is Meteor) && s.m_body != null)
                    .Select(s => new { c = s.GetCenterPosition(), v = s.m_body._linearVelocity * 100f / 60f }).ToList();
                // For a move o, this predicts each shot at c + v·t and the player at px + (10·o·t,
                // 0) for t = 1..30, then takes the smallest distance over all of them. With no
                // shots, every move scores 90.
                Func<int, float> clearance = o => shots.Count == 0 ? 90f
                    : Enumerable.Range(1, 30).Min(t => shots.Min(s => (s.c + s.v * t - px - new Vector2(o * 10f * t, 0)).Length()));
                // Scores are capped at 90, so every move at least that clear ties;
                // OrderByDescending keeps ties in array order, so toward wins when safe. Example:
                // toward = 1 with clearances 120 and 95 for 1 and 0 both become 90, and 1 is
                // chosen.
                int dir = new[] { toward, 0, 1, -1 }.OrderByDescending(o => Math.Min(clearance(o), 90f)).First();
                // Offsets from the player, with X multiplied by toward so that a positive X lies
                // ahead in the walking direction. When toward is 0, every X becomes 0.
                var blocks = lc.m_allObj.OfType<BossElectriBlocks>().Where(b => b.m_body != null)
                    .Select(b => (b.GetCenterPosition() - px) * new Vector2(toward, 1)).ToList();
                // A block with offset Y below -30 and X between -70 and 170 stops the player. This
                // overrides any dodge and is the summary's waiting case.
                if (blocks.Any(d => d.Y < -30 && d.X > -70 && d.X < 170))
                    dir = 0;
                // A jump needs a move, ground under the player, and a block with Y above -30 lying
                // 0 to 140 ahead. When toward is 0, every X is 0, so a dodge never jumps.
                bool jump = dir != 0 && lc.m_Player.isOnGround() && blocks.Any(d => d.Y > -30 && d.X > 0 && d.X < 140);
                Keys want = dir > 0 ? Keys.Right : dir < 0 ? Keys.Left : Keys.None;
                // The old key is released before the new one is pressed, so Left and Right are
                // never held together.
                if (want != held)
                {
                    if (held != Keys.None)
                        GameHarness.Release(game, held);
                    if (want != Keys.None)
                        GameHarness.Press(game, want);
                    held = want;
                }
                // Space is held for exactly the one frame run below.
                if (jump)
                    GameHarness.Press(game, Keys.Space);
                game.RunOneFrame();
                if (jump)
                    GameHarness.Release(game, Keys.Space);
            }
            // The held key is let go so that the next helper or assertion starts with no arrow
            // held.
            if (held != Keys.None)
                GameHarness.Release(game, held);
            // Re-evaluated after the loop, so false means the frame budget ran out first.
            return done();
        }

        /// <summary>Types a command in the debug console (~), e.g. "player 3" to hand over to Ywok.</summary>
        static void Console(DrateLin.Game game, string line)
        {
            // The tilde key is held two frames, as is each character. A character maps to Space,
            // D0 plus its digit, or A plus its offset from 'a', so other characters must be
            // lowercase letters; for example, 'p' gives Keys.P (80) and '3' gives Keys.D3 (51).
            GameHarness.Hold(game, Keys.OemTilde, 2);
            foreach (char c in line)
                GameHarness.Hold(game, c == ' ' ? Keys.Space : char.IsDigit(c) ? Keys.D0 + (c - '0') : Keys.A + (c - 'a'), 2);
            GameHarness.Hold(game, Keys.Enter, 2);
            // The tilde key is pressed a second time, after Enter.
            GameHarness.Hold(game, Keys.OemTilde, 2);
        }

        /// <summary>Nyls dashes right: holds X (hover), then lets it go.</summary>
        static void Dash(DrateLin.Game game)
        {
            // Waits up to 60 frames for ground; the result is not checked, so the dash still goes
            // ahead if the player never lands.
            GameHarness.RunUntil(game, () => game.LevelContainer.m_Player.isOnGround(), 60);
            // Aimed from the keys (mouse targeting off): the hover aims up, Right turns it a tenth of a radian a
            // frame, so 13 frames aim it a little above the right, over the blocks the boss leaves.
            game.ControlerManager.m_targetWithMouse = false;
            GameHarness.Press(game, Keys.X);
            GameHarness.Hold(game, Keys.Right, 13);
            GameHarness.Release(game, Keys.X);
            // Twenty frames after letting go of X, before the caller reads the boss's state.
            GameHarness.Frames(game, 20);
        }

        static bool Running<T>(DrateLin.Game game)
        {
            // Only scripts still in the running list at this frame count; the match is on the type
            // of m_script.
            return game.ScriptManager.m_runningScript.Any(s => s.m_script is T);
        }

        /// <summary>Waits for the level change the end script asks for, then for the level loaded again.</summary>
        static void AssertLevelEnds(DrateLin.Game game, int next)
        {
            // Each stage has its own 300-frame budget: first the switch to LOADING_GAME, then the
            // return to GAME. The level id must then be next, for example 9 after boss level 8.
            Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.LOADING_GAME, 300));
            Assert.True(GameHarness.RunUntil(game, () => game.GameState == GameState.GAME, 300));
            Assert.Equal(next, game.LevelContainer.m_levelId);
        }

        [Fact]
        public void TricotonLosesItsLivesToSlotBoomerangsAndEndBossPart1EndsTheLevel()
        {
            using (DrateLin.Game game = GameHarness.Start(8))
            {
                var lc = game.LevelContainer;
                var boss = (BossTricoton)lc.getObjectByName("boss");
                Assert.Equal(BossState.BAD, boss.m_state);
                // The boss must fire its first HitProjectile within 600 frames of the start.
                Assert.True(GameHarness.RunUntil(game, () => lc.m_allObj.OfType<HitProjectile>().Any(), 600));
                var lives = new List<int>();
                // Up to ten rounds, ending early once the boss has no life left.
                for (int round = 0; round < 10 && boss.m_life > 0; round++)
                {
                    // Helys fall at the spawn; caught, they let the boss counter-attack with a boomerang.
                    Go(game, 0);
                    // Waits up to 2700 frames for a boomerang that still has a body, a Y above 0
                    // and a vertical speed under 0.01. If none appears, the round is skipped.
                    if (!GameHarness.RunUntil(game, () => boss.m_ActiveBoomerangList.Any(c => c.m_body != null && c.GetCenterPosition().Y > 0 && Math.Abs(c.speed.Y) < 0.01f), 60 * 45))
                        continue;
                    cubeBoomerang cube = boss.m_ActiveBoomerangList[0];
                    // Stands 90 units left of the settled boomerang, with a 600-frame budget.
                    Go(game, cube.GetCenterPosition().X - 90, null, 600);
                    // Tab is held two frames only when the vision is not already NIGHT.
                    if (game.GameContext.vision != Vision_Layer.NIGHT)
                        GameHarness.Hold(game, Keys.Tab, 2);
                    int life = boss.m_life;
                    // Flyn sings (X) the wing into the slot; full, it lifts the boomerang into the boss.
                    GameHarness.Press(game, Keys.X);
                    // Stops on a lost life or when the boomerang's body is gone, at most 400
                    // frames; the X key is released either way.
                    GameHarness.RunUntil(game, () => boss.m_life < life || cube.m_body == null, 400);
                    GameHarness.Release(game, Keys.X);
                    // Only drops are recorded, so the expected 2, 1, 0 means each hit took exactly
                    // one of three lives.
                    if (boss.m_life < life)
                        lives.Add(boss.m_life);
                }
                Assert.Equal(new[] { 2, 1, 0 }, lives);
                Assert.Equal(BossState.BROKEN, boss.m_state);
                // The kill script must already be running in the frame where the last life went.
                Assert.True(Running<ScriptKillBoss>(game));
                Assert.True(GameHarness.RunUntil(game, () => boss.m_state == BossState.BROKEN_END, 60 * 20));
                Assert.True(lc.getDraftByName("bossDraft").m_Activable);
                Go(game, 1250);
                AssertLevelEnds(game, 9);
                // The same LevelContainer object now holds level 9, whose "boss" is a new
                // instance.
                Assert.NotSame(boss, lc.getObjectByName("boss"));
            }
        }

        [Fact]
        public void LyftLosesALifeForEachMissileLuredIntoAScreenThenGroup3EndsTheLevel()
        {
            using (DrateLin.Game game = GameHarness.Start(18))
            {
                var lc = game.LevelContainer;
                var boss = (BossLyft)lc.getObjectByName("boss");
                var joint = (RevoluteJoint)lc.getJointByName("bossJoint");
                // The boss waits stunned until the player walks to 650; arriving there turns it
                // BAD and sets the rotor's motor speed to 0.2.
                Assert.Equal(BossState.STUN, boss.m_state);
                Go(game, 650);
                Assert.Equal(BossState.BAD, boss.m_state);
                Assert.Equal(0.2f, joint._motorSpeed);
                // The flags are ORed every frame of every watched Go, so they stay true once any
                // shot or missile has appeared.
                bool shot = false, missile = false;
                Action watch = () =>
                {
                    shot |= lc.m_allObj.OfType<HitProjectile>().Any();
                    missile |= lc.m_allObj.OfType<ProjectilFollower>().Any();
                };
                var lives = new List<int>();
                // Up to 16 rounds; rounds lost to deaths or spent restarting the rotor also count.
                for (int round = 0; round < 16 && boss.m_life > 0; round++)
                {
                    GameHarness.RunUntil(game, () => !Dying(game), 300);
                    // Later goals stop on any death past this snapshot.
                    int deaths = Deaths(game);
                    // A death stops the rotor (ResetBossPosition): EnableBossRotation starts it again.
                    if (boss.m_state == BossState.STUN && boss.stateTimer > 1000000)
                    {
                        Go(game, 650, () => boss.m_state != BossState.STUN || Deaths(game) > deaths, 300, watch);
                        continue;
                    }
                    // BossLyftHalfIa and BossLyftIa stop the rotor; stopped, it counter-attacks with missiles.
                    Go(game, -350, null, 300, watch);
                    Go(game, 150, () => boss.m_state == BossState.COUNTER_ATTACK || Deaths(game) > deaths, 60 * 25, watch);
                    int life = boss.m_life;
                    // Stays at 150 until a life drops, the player dies or the counter-attack ends,
                    // at most 720 frames.
                    Go(game, 150, () => boss.m_life < life || Deaths(game) > deaths || boss.m_state != BossState.COUNTER_ATTACK, 60 * 12, watch);
                    if (boss.m_life < life)
                        lives.Add(boss.m_life);
                }
                // At least one shot and one missile had to be seen over the whole fight.
                Assert.True(shot && missile);
                Assert.Equal(new[] { 2, 1, 0 }, lives);
                // Unlike Tricoton, which is asserted BROKEN first, Lyft is expected to be in
                // BROKEN_END once the rounds are over.
                Assert.Equal(BossState.BROKEN_END, boss.m_state);
                Assert.True(lc.getDraftByName("BossDraft").m_Activable);
                Go(game, 950);
                AssertLevelEnds(game, 19);
            }
        }

        [Fact]
        public void TrilabLosesALifeForEachBallDashIntoItsHeartThenTheHeartEndsTheLevel()
        {
            using (DrateLin.Game game = GameHarness.Start(28))
            {
                var lc = game.LevelContainer;
                var boss = (BossTrilab)lc.getObjectByName("boss");
                // The console command switches the player to Ywok, which the IsType check below
                // confirms.
                Console(game, "player 3");
                Assert.IsType<Ywok>(lc.m_Player);
                // Reaching -250 must have ended phase zero, and more than ten SlowBombs must
                // follow within ten frames.
                Go(game, -250);
                Assert.Equal(1, boss.PhaseZeroEnded);
                Assert.True(GameHarness.RunUntil(game, () => lc.m_allObj.OfType<SlowBombs>().Count() > 10, 10));
                var lives = new List<int>();
                for (int round = 0; round < 6 && boss.m_life > 0; round++)
                {
                    Go(game, 0);
                    int life = boss.m_life;
                    // Ywok curls into a ball (X held) and rolls into the heart.
                    GameHarness.Press(game, Keys.X);
                    // The goal ignores position, so the player walks toward 600 and then stays
                    // there until a life drops or 300 frames pass.
                    Go(game, 600, () => boss.m_life < life, 300);
                    GameHarness.Release(game, Keys.X);
                    if (boss.m_life < life)
                    {
                        lives.Add(boss.m_life);
                        // On every hit, not only the last, the kill script runs and all SlowBombs
                        // are gone.
                        Assert.True(Running<ScriptKillBossTrilab>(game));
                        Assert.Empty(lc.m_allObj.OfType<SlowBombs>());
                    }
                }
                Assert.Equal(new[] { 2, 1, 0 }, lives);
                Assert.True(lc.getDraftByName("BossDraft").m_Activable);
                // 120 frames pass before the walk to 450 that ends the level.
                GameHarness.Frames(game, 120);
                Go(game, 450);
                AssertLevelEnds(game, 29);
            }
        }

        [Fact]
        public void ElectriLosesAPhaseToEachDashAfterItsRunAndTheLastEndsTheLevel()
        {
            using (DrateLin.Game game = GameHarness.Start(38))
            {
                var lc = game.LevelContainer;
                // The phases are told apart by life: this test takes 3 for the first, and 1 for
                // the last.
                Func<int, BossElectri> phaseBoss = life => lc.getObjectsByName("popa").OfType<BossElectri>().FirstOrDefault(b => b.m_life == life);
                Console(game, "player 4");
                Assert.IsType<Nyls>(lc.m_Player);
                // Phase 1: spawned and started by the spawn, it runs right spitting blocks; the player follows to BossNylsChoc.
                Go(game, 1550);
                BossElectri first = phaseBoss(3);
                // After the walk to 1550, the first phase has spawned something, is open to hits
                // and stands stunned.
                Assert.True(first.globalSpawnCount > 0 && first.hitable);
                Assert.Equal(BossState.STUN, first.m_state);
                Dash(game);
                Assert.True(GameHarness.RunUntil(game, () => first.m_state == BossState.BROKEN, 120));
                // Once broken, the ShapeBoss1 ground shape's contact solver collides with nothing.
                Assert.Equal(COLLID_WITH.NONE, ((groundShapeContactSolver)lc.getShape("ShapeBoss1")._userData).m_collidWith);
                // Phase 3: far left SpawnGroup 12 brings it, BossNylsActivation starts it, BossNylsChoc stops it.
                GameHarness.RunUntil(game, () => !Dying(game), 300);
                // Walks out to -2250 and back to 350, after waiting out any death.
                Go(game, -2250);
                Go(game, 350);
                BossElectri last = phaseBoss(1);
                Assert.Equal(BossState.STUN, last.m_state);
                // Up to four dashes, each started 280 units left of the boss, stopping once an
                // explode animation plays. The exact animation is checked after the loop, and the
                // level must end without further walking.
                for (int attempt = 0; attempt < 4 && !last.m_apm.GetCurrentAnimationName().StartsWith("classic_explode"); attempt++)
                {
                    Go(game, last.GetCenterPosition().X - 280);
                    Dash(game);
                }
                Assert.Equal("classic_explode_bulle3", last.m_apm.GetCurrentAnimationName());
                AssertLevelEnds(game, 39);
            }
        }

        [Fact]
        public void GarbageGoesThroughItsPhasesFromBossFinalActiveThenEndLevelEndsTheLevel()
        {
            using (DrateLin.Game game = GameHarness.Start(48))
            {
                var lc = game.LevelContainer;
                var boss = (BossGarbage)lc.getObjectByName("boss");
                // The crush timer is far past a million before the player arrives.
                Assert.True(boss.crushTimer > 1000000);
                Go(game, 250);
                // Meteors must appear within 60 frames of reaching 250.
                Assert.True(GameHarness.RunUntil(game, () => lc.m_allObj.OfType<Meteor>().Any(), 60));
                var phases = new List<int> { boss.m_currentPhase };
                bool hand = false;
                // At each stop the phase is recorded, then Go with a goal that is never met runs
                // exactly 120 more frames there, still dodging.
                foreach (int x in new[] { 650, 1050, 1450, 1850 })
                {
                    // Set if, during any walk, a hand's joint named after it plus "Joint" is a
                    // PrismaticJoint.
                    Go(game, x, null, 1500, () => hand |= boss.m_Hands.Any(h => lc.getJointByName(h.m_name + "Joint") is PrismaticJoint));
                    phases.Add(boss.m_currentPhase);
                    Go(game, x, () => false, 120);
                }
                // Phase 1 at the start, then 2, 3, 5 and 7 after the four stops, so phases 4 and 6
                // are never seen at a stop.
                Assert.Equal(new[] { 1, 2, 3, 5, 7 }, phases);
                Assert.True(hand);
                Go(game, 2450);
                AssertLevelEnds(game, 49);
            }
        }
        [Fact]
        public void TricotonCounterAttacksOnlyWithWingsAndLosesLivesOnlyThen()
        {
            using (DrateLin.Game game = GameHarness.Start(8))
            {
                var boss = (BossTricoton)game.LevelContainer.getObjectByName("boss");
                // A hit while BAD leaves all three lives.
                boss.onHit();
                Assert.Equal(3, boss.m_life);
                // Without wings a request for the counter-attack is dropped.
                boss.ChangePhase = true;
                game.RunOneFrame();
                Assert.Equal(BossState.BAD, boss.m_state);
                // The request flag is cleared after one frame even when the request is dropped.
                Assert.False(boss.ChangePhase);
                game.GameContext.CurrentLevelContext.m_currentLevelWings = 1;
                boss.ChangePhase = true;
                game.RunOneFrame();
                Assert.Equal(BossState.COUNTER_ATTACK, boss.m_state);
                // The hit during the counter-attack takes a life, stuns the boss and sets
                // phaseDuration to 40000.
                boss.onHit();
                Assert.Equal(2, boss.m_life);
                Assert.Equal(BossState.STUN, boss.m_state);
                Assert.Equal(40000, boss.phaseDuration);
                // Stunned three seconds, then back to its attacks.
                GameHarness.Frames(game, 170);
                // The boss must still be stunned at 170 frames and back to BAD by 190.
                Assert.Equal(BossState.STUN, boss.m_state);
                Assert.True(GameHarness.RunUntil(game, () => boss.m_state == BossState.BAD, 20));
            }
        }

        [Fact]
        public void LyftIgnoresHitsWhileStunnedOpensItsNextScreenAndStopsWhenThePlayerDies()
        {
            using (DrateLin.Game game = GameHarness.Start(18))
            {
                var lc = game.LevelContainer;
                var boss = (BossLyft)lc.getObjectByName("boss");
                Go(game, 650);
                // Two hits in a row cost one life: the second lands while the boss is stunned.
                boss.onHit();
                boss.onHit();
                Assert.Equal(2, boss.m_life);
                Assert.Equal(BossState.STUN, boss.m_state);
                // Within 200 frames the boss is BAD again and the west screen plays its open
                // animation.
                Assert.True(GameHarness.RunUntil(game, () => boss.m_state == BossState.BAD, 200));
                Assert.Equal("static_dyer_open_west", lc.getObjectByName("west").m_apm.GetCurrentAnimationName());
                lc.m_Player.onHit();
                game.RunOneFrame();
                // One frame after the player is hit, the boss is stunned and the rotor's motor
                // speed is 3.
                Assert.Equal(BossState.STUN, boss.m_state);
                Assert.Equal(3f, ((RevoluteJoint)lc.getJointByName("bossJoint"))._motorSpeed);
                // A beaten boss stays down.
                boss.m_life = 0;
                boss.m_state = BossState.BROKEN_END;
                // With no life left and BROKEN_END set, the reset leaves the state as it was.
                boss.resetBossPosition();
                Assert.Equal(BossState.BROKEN_END, boss.m_state);
            }
        }

        [Fact]
        public void TrilabHeartHurtsAWalkingYwokAndPhaseOneOnlyStartsAtFullLife()
        {
            using (DrateLin.Game game = GameHarness.Start(28))
            {
                var lc = game.LevelContainer;
                var boss = (BossTrilab)lc.getObjectByName("boss");
                // Only Ywok can enter the heart.
                boss.onEnteringHeart();
                // Before the console command the heart does not kill the player; after it, the
                // heart does, and the boss keeps its three lives.
                Assert.False(Dying(game));
                Console(game, "player 3");
                boss.onEnteringHeart();
                Assert.True(Dying(game));
                Assert.Equal(3, boss.m_life);
                int bombs = lc.m_allObj.OfType<SlowBombs>().Count();
                boss.onInitPhase(1);
                // At full life, phase 1 adds at least 12 SlowBombs within two frames.
                Assert.True(GameHarness.RunUntil(game, () => lc.m_allObj.OfType<SlowBombs>().Count() >= bombs + 12, 2));
                boss.m_life = 2;
                // At two lives, phase 0 sets needSpawnSimulation to 2, and phase 1 leaves
                // PhaseZeroEnded at 0.
                boss.onInitPhase(0);
                Assert.Equal(2, boss.needSpawnSimulation);
                boss.onInitPhase(1);
                Assert.Equal(0, boss.PhaseZeroEnded);
            }
        }

        [Fact]
        public void ElectriLifeComesFromItsGroupAndItsContactHurtsUnlessDashing()
        {
            using (DrateLin.Game game = GameHarness.Start(38))
            {
                var lc = game.LevelContainer;
                Console(game, "player 4");
                // Group 11 brings the single BossElectri with two lives, whose spawn timer is over
                // 10000.
                game.ScriptManager.SpawnGroup(11);
                game.RunOneFrame();
                var boss = lc.getObjectsByName("popa").OfType<BossElectri>().Single();
                Assert.Equal(2, boss.m_life);
                Assert.True(boss.spawnTimer > 10000);
                // Phase 2 runs left: it is open to hits once past EndPhase2.
                Assert.False(boss.hitable);
                // Placed 100 units left of the EndPhase2 tag, the boss becomes hitable after one
                // frame.
                boss.setCenterPosition(lc.getWorldTag("EndPhase2").getposition() - new Vector2(100, 0));
                game.RunOneFrame();
                Assert.True(boss.hitable);
                // Touched by a player not dashing, it hurts the player, and the player's death stops its run.
                game.ScriptManager.RunOnly(lc.getScript("BossNylsActivation"), new[] { "BossNylsActivation" });
                Assert.True(boss.runing);
                // A contact while the player is not dashing puts the player into the dying state.
                boss.OnCollide(lc.m_Player);
                Assert.True(Dying(game));
                game.RunOneFrame();
                // One frame later the run has stopped and the boss plays classic_loop.
                Assert.False(boss.runing);
                Assert.Equal("classic_loop", boss.m_apm.GetCurrentAnimationName());
                // BossNylsDisable with "true" hides the boss and leaves its contact solver
                // colliding with the player.
                game.ScriptManager.RunOnly(lc.getScript("BossNylsDisable"), new[] { "BossNylsDisable", "true" });
                Assert.False(boss.m_visible);
                Assert.Equal(COLLID_WITH.PLAYER, boss.cSolver.m_collidWith);
            }
        }

        [Fact]
        public void GarbageIgnoresTriggersOfOtherPhasesAndADeathStopsItsPhase()
        {
            using (DrateLin.Game game = GameHarness.Start(48))
            {
                var lc = game.LevelContainer;
                var boss = (BossGarbage)lc.getObjectByName("boss");
                boss.StartPhase("7");
                boss.StartPhase("103");
                boss.StartPhase("two");
                // The strings "7", "103" and "two" all leave phase 1 in place and the crush timer
                // still large.
                Assert.Equal(1, boss.m_currentPhase);
                Assert.True(boss.crushTimer > 1000000);
                boss.StartPhase("2");
                // Starting phase 2 must bring at least one hand within 60 frames; the name of the
                // first is kept to look it up after the death.
                Assert.True(GameHarness.RunUntil(game, () => boss.m_Hands.Count > 0, 60));
                string hand = boss.m_Hands[0].m_name;
                // A death clears the hands and waits for the phase's trigger, the garbage back under ChallengeDown.
                lc.m_Player.onHit();
                game.RunOneFrame();
                Assert.Empty(boss.m_Hands);
                Assert.Null(lc.getObjectByName(hand));
                Assert.Equal(0, boss.crushCount);
                Assert.True(boss.crushTimer > 1000000);
                // Expected garbage height: the ChallengeDown tag's Y plus 1024. The position may
                // sit up to 20 units less than that.
                float garbage = lc.getWorldTag("ChallengeDown").getposition().Y + 1024f;
                Assert.InRange(lc.garbagePosition.Y, garbage - 20, garbage);
                // alreadyKilled is set right after the death and must clear within 300 frames,
                // with the player no longer dying.
                Assert.True(boss.alreadyKilled);
                Assert.True(GameHarness.RunUntil(game, () => !boss.alreadyKilled, 300));
                Assert.False(Dying(game));
            }
        }
    }
}
