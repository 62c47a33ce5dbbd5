/*
 * Runs a scripted boss encounter as a sequence of numbered phases, each driven by a millisecond
 * countdown (crushTimer) and a step counter (crushCount). Every update first advances the hand
 * cycles, then lowers the countdown, then lets the current phase take one step once the countdown
 * has gone below zero; most steps re-arm it to 150 ms. Phases spawn meteors and clone template
 * hand objects bound to prismatic joints, and each clone is driven between two motor speeds until
 * it is removed. StartPhase takes numeric trigger codes that switch or restart phases.
 * onKillPlayer clears every hand and parks the script until a trigger restarts it.
 */
using System.Collections.Generic;
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Players;
using DrateLin.Actor.Enemies.Projectile;
using Box2D.net;
using System;

namespace DrateLin.Actor.Enemies.Boss
{
    /// <summary>
    /// Boss controller that does not move itself; all its effect comes from the objects it spawns
    /// and the level values it sets.
    /// </summary>
    class BossGarbage : GameObject
    {
        /// <summary>
        /// Filled only by CopyHand and emptied only through ClearHand. Each entry's name is the key
        /// used to find its physics object and its "Joint" partner.
        /// </summary>
        public List<GarbageHand> m_Hands = new List<GarbageHand>();//les hands en jeu

        /// <summary>
        /// Values 1 to 5 select a script in executeIA. StartPhase and onKillPlayer can also set or
        /// handle 6 and 7, which executeIA has no case for.
        /// </summary>
        public int m_currentPhase = 1;//la phase actuelle 0 si pause

        /// <summary>
        /// Incremented before each use, so the first clone is named "cpyHand11", the next
        /// "cpyHand12", and so on. The names never repeat while this object lives.
        /// </summary>
        public int tmpNbHands = 10;//compteur pour nommer les copies de main
        /// <summary>
        /// Milliseconds left before the current phase's next step. Setting it to int.MaxValue parks
        /// the script, since subtracting frame times would take weeks to bring it below zero.
        /// </summary>
        public int crushTimer = int.MaxValue;//temps pour crush
        /// <summary>
        /// Acts as the step index of the current phase script, not a count of live hands. Phases 4
        /// and 5 use values of 1000 and above as a second stage of the script.
        /// </summary>
        public int crushCount = 0;//nb de crush en cours

        /// <summary>
        /// Stops onKillPlayer from being triggered again while set. It is cleared in update and in
        /// StartPhase.
        /// </summary>
        public bool alreadyKilled = false;

        public BossGarbage(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            // The boss body is kept still; only the meteors and the cloned hands move.
            po.m_canMove = false;
        }
        public override void intialise()
        {
            base.intialise();
            // Takes the center from the primitive rectangle as X + Width/2 and Y - Height/2. For
            // example, a primitive at (100, 500) sized 200×300 gives the center (200, 350).
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            LevelLoader.challengeSpeed = 10f;
        }
        public override void update(GameTime dt)
        {
            // onKillPlayer runs only while alreadyKilled is false, and it sets the flag itself.
            if (LevelLoader.getPlayer().po.m_State == PlayerStates.Dying && !alreadyKilled)
            {
                onKillPlayer();
            }
            // The flag is cleared whenever the player is in any state other than BACKCHECKPOINT.
            if (LevelLoader.getPlayer().po.m_State != PlayerStates.BACKCHECKPOINT && alreadyKilled)
            {
                alreadyKilled = false;
            }
            // Hands are advanced before the AI step. A hand that a phase spawns with m_timer = 0
            // therefore gets its first motor change on the next update.
            AllHandCrushGestion(dt);
            // Frame time is subtracted in whole milliseconds. A step runs only once the value is
            // below zero, so crushTimer = 0 fires on the next frame that has any elapsed time.
            crushTimer -= dt.ElapsedGameTime.Milliseconds;
            executeIA();
        }
        public override void executeIA()
        {
            // Phases without a case here, such as 0 or 6, do nothing each frame.
            switch (m_currentPhase)
            {
                case 1:
                    FlynPhase1();
                    break;
                case 2:
                    FlynPhase2();
                    break;
                case 3:
                    LyftPhase1();
                    break;
                case 4:
                    LyftPhase2();
                    break;
                case 5:
                    YwokPhase1();
                    break;
            }
        }
        private void FlynPhase1()
        {
            // Steps run 150 ms apart. Step 100 waits 2000 ms instead, and the run ends on a parked
            // timer.
            if (crushTimer < 0)
            {
                Vector2 pos = Vector2.Zero;

                // No meteors fall on steps 31 to 64, 136 to 164, or from 191 on. On the other
                // steps every fifth one aims at the player and the rest land at random along
                // ShooterSpawn.
                bool lowerMeteors = ( crushCount > 30 && crushCount < 65) || (crushCount > 135 && crushCount < 165) || crushCount > 190;

                if ( !lowerMeteors )
                {
                    if (crushCount % 5 == 0)
                        SpawnPreciseMeteor();
                    else
                        SpawnRandomMeteor();
                }
                crushTimer = 150;
                if (crushCount == 40)
                {
                    LevelLoader.challengeSpeed = 1f;
                }
                if (crushCount == 60)
                {
                    LevelLoader.challengeSpeed = -1f;
                }
                if (crushCount == 100)
                {
                    // Hand1 is cloned 512 units left of and 720 units above the "break" tag.
                    pos = LevelLoader.getWorldTag("break").getCenterPosition() + new Vector2(-512f, -720f);
                    CopyHand("Hand1", pos, COLLID_WITH.None);
                    crushTimer = 1000*2;
                }
                if (crushCount == 140)
                {
                    LevelLoader.challengeSpeed = 1f;
                }
                if (crushCount == 160)
                {
                    LevelLoader.challengeSpeed = -1f;
                }
                if (crushCount == 200)
                {
                    // This clone is placed relative to where the player is at this step, not at a
                    // fixed tag.
                    pos = LevelLoader.m_Player.GetCenterPosition() + new Vector2(-396f, -1024f);
                    CopyHand("Hand1", pos, COLLID_WITH.None);
                }
                if (crushCount > 230)
                {
                    // While B6 still exists the script loops. Since the counter is then
                    // incremented, it resumes at 101, so the step 100 hand is not spawned again
                    // but the step 200 hand is.
                    if (LevelLoader.getObjectsByName("B6").Count > 0)
                        crushCount = 100;
                    else
                    {
                        // -1 plus the increment below leaves the counter at 0, ready for a restart
                        // by StartPhase, while the parked timer stops further steps.
                        crushCount = -1;
                        crushTimer = int.MaxValue;
                    }
                }
                crushCount += 1;
            }
        }
        private void FlynPhase2()
        {
            if (crushTimer < 0)
            {
                crushTimer = 150;
                // Step 3 spawns the first hand and replaces the 150 ms wait with 7000 ms. The
                // counter is bumped only once here because the trailing increment is in the else
                // branch, so the next step is 4.
                if (crushCount == 3)
                {
                    Vector2 pos = LevelLoader.getWorldTag("break2").getposition() + new Vector2(-2000f, 96f);
                    GarbageHand h = CopyHand("Hand2", pos, COLLID_WITH.None);
                    h.m_handSpeed = 8;
                    h.m_hanbBackspeed = 16;
                    // Together with m_timer = 0, this hand starts on the next update and holds its
                    // first motion for 7 seconds.
                    h.m_downTimer = 1000 * 7;
                    h.m_timer = 0;
                    crushTimer = 1000 * 7;
                    crushCount++;
                    LevelLoader.challengeSpeed = 0.5f;
                }
                else
                {
                    // Precise meteors fall every fifth step from 10 to 90 only. Unlike phase 1,
                    // the other steps spawn nothing.
                    bool lowerMeteors = (crushCount > 90 || crushCount < 10);
                    if (!lowerMeteors)
                    {
                        if (crushCount % 5 == 0)
                            SpawnPreciseMeteor();
                    }
                    if (crushCount == 50)
                    {
                        LevelLoader.challengeSpeed = 1f;
                    }
                    if (crushCount == 100)
                    {
                        Vector2 pos = LevelLoader.getWorldTag("HHandPhase2").getposition() + new Vector2(-2000f, 96f);
                        GarbageHand h = CopyHand("Hand3", pos, COLLID_WITH.None);
                        h.m_downTimer = 2500;
                        h.m_hanbBackspeed = 16;
                        h.m_Backtimer = 1500;
                        h.m_timer = 0;
                        // This extra increment plus the one at the end moves the counter from 100
                        // to 102.
                        crushCount++;
                        LevelLoader.challengeSpeed = -2f;
                    }
                    if (crushCount == 130)
                    {
                        // If B22 still exists the counter goes 130 → 0 → 1, so the loop replays
                        // and re-spawns the step 3 hand. Otherwise it parks at 0.
                        if (LevelLoader.getObjectsByName("B22").Count > 0)
                            crushCount = 0;
                        else
                        {
                            crushTimer = int.MaxValue;
                            crushCount = -1;
                            crushTimer = int.MaxValue;
                            LevelLoader.challengeSpeed = -2f;
                        }
                    }
                    crushCount++;
                }
            }
        }


        private void LyftPhase1()
        {
            if (crushTimer < 0)
            {
                crushTimer = 150;
                // Steps 6 to 49 alternate: even steps spawn one upper meteor, odd steps spawn a
                // precise meteor plus an upper one.
                if (crushCount < 50 && crushCount > 5)
                {
                    if (crushCount % 2 == 0)
                    {
                        SpawnLyftUpperMeteor();
                    }
                    else
                    {
                        SpawnPreciseMeteor();
                        SpawnLyftUpperMeteor();
                    }
                }
                if (crushCount == 0)
                {
                    Vector2 pos = new Vector2(LevelLoader.getWorldTag("ChallengeLUp1").getposition().X - 2000f, LevelLoader.getWorldTag("ChallengeLUp1").getposition().Y - 128f);
                    GarbageHand h = CopyHand("Hand3", pos);
                    h.m_timer = 0;
                    // Both motor speeds are set to 30 in a single chained assignment.
                    h.m_hanbBackspeed = h.m_handSpeed = 30;
                }
                if (crushCount == 60)
                {
                    // This hands control to LyftPhase2 from the next frame. It also adds load
                    // group 4 and sets a 4000 ms wait.
                    m_currentPhase = 4;
                    LevelLoader.challengeSpeed = 5f;
                    LevelLoader.m_remoteLoadGroup.Add(4);
                    crushTimer = 1000 * 4;
                }
                // This block also runs at step 60. If B30 exists it replaces the 4000 ms wait with
                // 300 ms and, since 60 % 30 == 0, spawns a hand at once.
                if (crushCount > 59)
                {
                    if (LevelLoader.getObjectsByName("B30").Count > 0)
                    {
                        crushTimer = 300;
                        if (crushCount % 30 == 0)
                        {
                            // The clone starts 2000 units left of the LyftHandReference tag, at
                            // 512 units below the player's current center.
                            Vector2 pos = new Vector2(LevelLoader.getWorldTag("LyftHandReference").getposition().X - 2000f, LevelLoader.m_Player.GetCenterPosition().Y + 512f);
                            CopyHand("Hand3", pos, COLLID_WITH.None);
                        }
                    }
                    else
                    {
                        // With B30 gone the counter is reset to 0, and the increment below makes
                        // it 1.
                        m_currentPhase = 4;
                        crushCount = 0;
                    }
                }
                crushCount += 1;
            }
        }
        private void LyftPhase2()
        {
            if (crushTimer < 0)
            {
                // The script parks once both B30 and B32 are gone. The counter is left unchanged.
                if (LevelLoader.getObjectsByName("B30").Count == 0 && LevelLoader.getObjectsByName("B32").Count == 0)
                {
                    crushTimer = int.MaxValue;
                    return;
                }
                crushTimer = 150;
                // Below 1000 each step only keeps challengeSpeed at 5. StartPhase code 104 jumps
                // the counter to 1000 to begin the hand stage.
                if (crushCount < 1000)
                {
                    LevelLoader.challengeSpeed = 5f;
                }
                else
                {
                    Vector2 playerPosition = LevelLoader.m_Player.GetCenterPosition();
                    int decalage = 0;
                    // A smaller Y than the reference tag sends a Hand5 clone from the
                    // LyftHandReference2 side and waits 8 s.
                    if (playerPosition.Y < LevelLoader.getWorldTag("LyftHandReference").getposition().Y)
                    {
                        decalage = 300;
                        Vector2 pos = new Vector2(LevelLoader.getWorldTag("LyftHandReference2").getposition().X + 1000f, LevelLoader.getWorldTag("LyftHandReference2").getposition().Y + 512f);
                        GarbageHand h = CopyHand("Hand5", pos, COLLID_WITH.None);
                        h.m_handSpeed = h.m_hanbBackspeed = 5;
                        crushTimer = 1000 * 8;
                    }
                    else
                    {
                        // decalage is set to 300 only in the branch above, so here it is still 0.
                        // The hand therefore comes from the side of the reference X opposite the
                        // player: 2500 units to the left or 1100 to the right.
                        if(playerPosition.X + decalage < LevelLoader.getWorldTag("LyftHandReference").getposition().X)
                        {
                            Vector2 pos = new Vector2(LevelLoader.getWorldTag("LyftHandReference").getposition().X - 2500f, LevelLoader.m_Player.GetCenterPosition().Y + 512f);
                            GarbageHand h = CopyHand("Hand3", pos, COLLID_WITH.None);
                            h.m_handSpeed = 5;
                            h.m_hanbBackspeed = 8;
                            h.m_downTimer = 6000;
                        }else{
                            Vector2 pos = new Vector2(LevelLoader.getWorldTag("LyftHandReference").getposition().X + 1100f -decalage, LevelLoader.m_Player.GetCenterPosition().Y + 512f);
                            GarbageHand h = CopyHand("Hand5", pos, COLLID_WITH.None);
                            h.m_handSpeed = h.m_hanbBackspeed = 5;
                        }
                        // This 10 s wait covers both hands of this branch.
                        crushTimer = 1000 * 10;
                    }
                }
                crushCount += 1;
            }
        }
        private void YwokPhase1()
        {
            if (crushTimer < 0)
            {
                crushTimer = 150;
                // Below 1000 every step fires one meteor from YwokShooter1. StartPhase codes 201
                // to 203 move the counter to 1000 to stop them.
                if (crushCount < 1000)
                {
                    SpawnYwokMeteor();
                }
                else
                {
                    // From 1000 the counter rises by 2 per step until it reaches 1020, then by 1.
                    // Nothing is spawned in this stage.
                    if (crushCount < 1000 + 20)
                        crushCount++;
                }
                crushCount += 1;
            }
        }
        //utilitaires
        private GarbageHand CopyHand(String objName, Vector2 position, COLLID_WITH restitution = COLLID_WITH.None)
        {
            tmpNbHands += 1;
            Player p = LevelLoader.getPlayer();

            // The template object and its "Joint" editor joint must both exist in the level.
            // Neither lookup result is checked before use.
            B2GameObject go = LevelLoader.getObjectByName(objName) as B2GameObject;
            Box2dObject po = go.po.Clone() as Box2dObject;

            // Every clone goes into group 99, and its joint below does too.
            po.m_groupe = 99;
            po.name = "cpyHand" + tmpNbHands;
            // The sprite is taken from the template by reference rather than loaded again.
            po.sprite = go.po.sprite;
            // Collision is forced to Block whatever the template had. Only the restitution type
            // comes from the parameter.
            po.Collision_Type = COLLID_WITH.Block;
            po.Restitution_Type = restitution;
            po.position = position;
            B2GameObject hg = new B2GameObject(po, LevelLoader);
            LevelLoader.AddObject(hg, 0);

            B2EditorJoin j_p = LevelLoader.getEditorJointByName(objName + "Joint");
            B2EditorJoin j_n = new B2EditorJoin();
            // An empty objectA with the clone as objectB gives a prismatic joint tied to the clone
            // alone.
            j_n.objectA = "";//planete
            j_n.objectB = po.name;//clé
            j_n.m_groupe = 99;
            // The joint rectangle is moved to the clone's position but keeps the template joint's
            // size. Its angle, rotor speed, frequency and damping are copied over.
            j_n.primitive = new Rectangle((int)position.X, (int)position.Y, j_p.primitive.Width, j_p.primitive.Height);
            j_n.name = po.name + "Joint";
            j_n.type = JoinType.Prismatic;
            j_n.rotation = j_p.rotation;
            j_n.rotorSpeed = j_p.rotorSpeed;
            j_n.GoAndBack = false;
            j_n.frequencyHz = j_p.frequencyHz;
            j_n.dampingRatio = j_p.dampingRatio;
            // The joint is added only as editor data. AllHandCrushGestion treats a missing runtime
            // joint as not ready and skips the hand.
            LevelLoader.LSD.B2Joins.Add(j_n);

            GarbageHand gh = new GarbageHand(po.name);
            // By default a clone waits 500 ms before its first motor change. Many callers set
            // m_timer = 0 to start it on the next update.
            gh.m_timer = 500;

            foreach (BodyShape bs in LevelLoader.getBodyShape(objName))
            {
                BodyShape nbw = (BodyShape)bs.Clone();
                foreach (ToMapVertex v in nbw.vertex)
                {
                    // Vertices are shifted by the same offset as the body. For example, a template
                    // at (1000, 200) copied to (3000, 200) moves every vertex by (+2000, 0).
                    v.position += position - go.po.position;
                }
                nbw.parentName = po.name;
                LevelLoader.LSD.BodyShape.Add(nbw);
            }
            m_Hands.Add(gh);
            return gh;
        }
        /// <summary>
        /// Runs each hand's two-state cycle on its runtime prismatic joint. When the timer runs out
        /// in the m_up state, it sets the motor to m_handSpeed for m_downTimer ms. When the timer
        /// runs out in the other state, it reverses the motor for m_Backtimer ms.
        /// </summary>
        private void AllHandCrushGestion(GameTime dt)
        {
            // Removal is deferred to a second loop because ClearHand removes entries from m_Hands,
            // which would break the foreach enumeration.
            List<GarbageHand> toRemove = new List<GarbageHand>();
            foreach (GarbageHand hand in m_Hands)
            {
                hand.m_timer -= dt.ElapsedGameTime.Milliseconds;
                // The runtime joint is found by the "<hand name>Joint" naming used in CopyHand and
                // ClearHand.
                PrismaticJoint j = LevelLoader.getJointByName(hand.m_name + "Joint") as PrismaticJoint;

                if (j == null)
                    continue;//attention si plussieurs main puis kill d'abord une alors le ptr est nul

                if (hand.m_up)
                {
                    if (hand.m_timer < 0)
                    {
                        // Leaving the m_up state with firstMove already false means the hand has
                        // finished its cycle, so it is queued for removal. The motor and state
                        // changes below still apply to it this frame.
                        if (!hand.firstMove)
                            toRemove.Add(hand);
                        hand.firstMove = false;
                        j._motorSpeed = hand.m_handSpeed;
                        hand.m_timer = hand.m_downTimer;
                        hand.m_up = false;
                    }
                }
                else
                {
                    if (hand.m_timer < 0)
                    {
                        // The return speed is 40% of m_hanbBackspeed, reversed: a back speed of 16
                        // gives a motor speed of -6.4.
                        j._motorSpeed = ((float)-0.4) * hand.m_hanbBackspeed;
                        hand.m_up = true;
                        hand.m_timer = hand.m_Backtimer;
                    }
                }
            }
            foreach (GarbageHand hand in toRemove)
            {
                ClearHand(hand);
            }
        }
        /// <summary>
        /// Undoes a clone by its name: it drops the editor joint from both lists, flags the body
        /// with ToRemove, and forgets the hand. Callers must not be iterating m_Hands when they
        /// call it.
        /// </summary>
        private void ClearHand(GarbageHand hand)
        {
            B2GameObject go = LevelLoader.getObjectByName(hand.m_name) as B2GameObject;
            B2EditorJoin j = LevelLoader.getEditorJointByName(hand.m_name + "Joint");
            LevelLoader.LSD.B2Joins.Remove(j);
            LevelLoader.m_JointList.Remove(j);
            go.po.ToRemove = true;
            m_Hands.Remove(hand);
        }
        /// <summary>
        /// Builds a 64×64 meteor aimed at the given angle. Unlike SpawnMeteor, it sets no rotation
        /// and no explosion particle.
        /// </summary>
        private void SpawnAngleShoot(Vector2 startPosition, float angle = 0.0f)
        {
            PhysicObject meteor = LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "primitive.png");
            Meteor m = new Meteor(meteor, LevelLoader);
            // The number drawn here picks which "boss05_shoot0N" particle effect the meteor uses.
            int nb = (int)FlynTools.RandomBetween(1, 4);
            m.m_particleName = "boss05_shoot0" + nb;
            m.m_explodeSoundGroupe = "Bosses";
            m.m_explodeSound = "Explosion_projectiles_boss_01";
            m.po.m_canMove = true;
            LevelLoader.AddObject(m, 0);
            // Launch data is set after the meteor has been added to the level, with a force of 10.
            m.startpos = startPosition;
            m.force = 10;
            m.angle = angle;
        }
        /// <summary>
        /// Shared meteor builder for every phase. It always uses force 10 with angle and rotation
        /// -1, and the effect and sound settings shown below.
        /// </summary>
        private void SpawnMeteor(Vector2 startPosition)
        {
            PhysicObject meteor = LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "primitive.png");
            meteor.rotation = -1;
            Meteor m = new Meteor(meteor, LevelLoader);
            int nb = (int)FlynTools.RandomBetween(1, 4);
            m.m_particleName = "boss05_shoot0" + nb;
            m.m_BoomTicule = "boss05_shootsplosion";
            m.m_explodeSoundGroupe = "Bosses";
            m.m_explodeSound = "Explosion_projectiles_boss_01";
            m.po.m_canMove = true;
            LevelLoader.AddObject(m, 0);
            m.startpos = startPosition;
            m.force = 10;
            m.angle = -1;
        }
        private void SpawnRandomMeteor()
        {
            // The spawn point is the ShooterSpawn tag shifted by a random horizontal amount
            // between -1500 and 1500.
            SpawnMeteor(LevelLoader.getWorldTag("ShooterSpawn").getposition() + new Vector2(FlynTools.RandomBetween(-1500, 1500), 0));
        }
        private void SpawnRandomMeteorFPhase2()
        {
            SpawnMeteor(LevelLoader.getWorldTag("ShooterSpawn2").getposition() + new Vector2(FlynTools.RandomBetween(-1500, 1500), 0));
        }
        private void SpawnPreciseMeteor()
        {
            // The spawn point is 600 units left of and 900 units above the player's center at
            // spawn time.
            SpawnMeteor(LevelLoader.m_Player.GetCenterPosition() + new Vector2(-600f, -900f));
        }
        private void SpawnLyftUpperMeteor()
        {
            // Like the precise meteor but 1200 units up, with a vertical jitter of ±200.
            SpawnMeteor(LevelLoader.m_Player.GetCenterPosition() + new Vector2(-600, -1200 + FlynTools.RandomBetween(-200f, 200f)));
        }
        private void SpawnYwokMeteor()
        {
            SpawnMeteor(LevelLoader.getWorldTag("YwokShooter1").getposition());
        }
        /// <summary>
        /// Resets the boss after a player death: it removes every hand, parks the script with the
        /// counter at 0, and sets challengeSpeed to 10. Each phase also moves garbagePosition to a
        /// phase-specific tag and, except for phases 1 and 2, adds its load group again.
        /// </summary>
        private void onKillPlayer()
        {
            alreadyKilled = true;
            // m_Hands is copied first because ClearHand removes entries from it during the loop.
            List<GarbageHand> lgh = new List<GarbageHand>();
            foreach(GarbageHand gh in m_Hands)
            {
                lgh.Add(gh);
            }
            foreach (GarbageHand hand in lgh)
            {
                ClearHand(hand);
            }
            switch (m_currentPhase)
            {
                case 1:
                    crushCount = 0;
                    crushTimer = int.MaxValue;
                    // Only the Y of garbagePosition changes, to 1024 units below the ChallengeDown
                    // tag. X is kept.
                    LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("ChallengeDown").getposition().Y + 1024f);
                    LevelLoader.challengeSpeed = 10f;
                    break;
                case 2:
                    crushCount = 0;
                    crushTimer = int.MaxValue;
                    // Phase 2 kills group 98 instead of adding a load group.
                    LevelLoader.killGroup(98);
                    LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("ChallengeDown").getposition().Y + 1024f);
                    LevelLoader.challengeSpeed = 10f;
                    break;
                case 3:
                    crushCount = 0;
                    crushTimer = int.MaxValue;
                    LevelLoader.m_remoteLoadGroup.Add(3);
                    LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("ChallengeDownFlyn3").getposition().Y + 1024f);
                    LevelLoader.challengeSpeed = 10f;
                    break;
                case 4:
                    crushCount = 0;
                    crushTimer = int.MaxValue;
                    LevelLoader.m_remoteLoadGroup.Add(4);
                    LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("ChallengeDownFlyn3").getposition().Y + 1024f);
                    LevelLoader.challengeSpeed = 10f;
                    break;
                case 5:
                    crushCount = 0;
                    crushTimer = int.MaxValue;
                    LevelLoader.m_remoteLoadGroup.Add(5);
                    // Phase 5 places garbagePosition 128 above ChallengeLUp1, the same value that
                    // StartPhase code 98 uses.
                    LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("ChallengeLUp1").getposition().Y - 128f);
                    LevelLoader.challengeSpeed = 10f;
                    break;
                case 6:
                    crushCount = 0;
                    crushTimer = int.MaxValue;
                    LevelLoader.m_remoteLoadGroup.Add(6);
                    LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("Part6Ywok").getposition().Y + 1024f);
                    LevelLoader.challengeSpeed = 10f;
                    break;
                case 7:
                    crushCount = 0;
                    crushTimer = int.MaxValue;
                    LevelLoader.m_remoteLoadGroup.Add(7);
                    LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("Part7Nyls").getposition().Y + 1024f);
                    LevelLoader.challengeSpeed = 10f;
                    break;
            }

        }




        /// <summary>
        /// Handles level trigger codes passed as text. A string that does not parse as an integer
        /// still clears alreadyKilled but has no other effect, and so does an unlisted number.
        /// </summary>
        internal void StartPhase(String p)
        {
            int nb = -1;
            alreadyKilled = false;
            if (int.TryParse(p, out nb))
            {
                switch (nb)
                {
                    case 1:
                        // Code 1 starts the phase 1 script after 1 s, and only while the boss is
                        // already in phase 1.
                        if (m_currentPhase == 1)
                        {
                            LevelLoader.m_remoteLoadGroup.Add(1);
                            crushTimer = 1000;
                            crushCount = 0;
                        }
                        break;
                    case 2:
                        // Code 2 switches to phase 2 from any phase and lets the first step run on
                        // the next frame.
                        m_currentPhase = 2;
                        LevelLoader.m_remoteLoadGroup.Add(2);
                        crushTimer = 0;
                        crushCount = 0;
                        break;
                    case 3:
                        // Codes 3 and 103 act only before phase 3 has taken a step. 103 also
                        // starts the script at once with challengeSpeed -1.7.
                        if (m_currentPhase == 3 && crushCount == 0)
                            LevelLoader.challengeSpeed = 6f;
                        break;
                    case 4:
                        if (m_currentPhase == 4 && crushCount == 0)
                        {
                            crushTimer = 0;
                            LevelLoader.challengeSpeed = 5f;
                        }
                        break;
                    case 6:
                        if (m_currentPhase == 6)
                        {
                            LevelLoader.challengeSpeed = 1.8f;
                        }
                        break;
                    case 7:
                        if (m_currentPhase == 6)
                        {
                            m_currentPhase = 7;
                            LevelLoader.challengeSpeed = 5f;
                            LevelLoader.m_remoteLoadGroup.Add(7);
                        }
                        break;
                    case 103:
                        if (m_currentPhase == 3 && crushCount == 0)
                        {
                            crushTimer = 0;
                            LevelLoader.challengeSpeed = -1.7f;
                        }
                        break;
                    case 104:
                        // Jumps LyftPhase2 into its hand stage after a 4 s delay. It applies once,
                        // since afterwards the counter is no longer below 1000.
                        if (m_currentPhase == 4 && crushCount < 1000)
                        {
                            crushCount = 1000;
                            crushTimer = 1000 * 4;
                            LevelLoader.challengeSpeed = -3;
                        }
                        break;
                    case 107:
                        {
                            // Code 107 spawns a hand 2500 units left of HandNyls1 from any phase,
                            // and its cycle starts on the next update.
                            Vector2 pos = LevelLoader.getWorldTag("HandNyls1").getposition() + new Vector2(-2500.0f, 0.0f);
                            GarbageHand h = CopyHand("Hand3", pos, COLLID_WITH.None);
                            h.m_downTimer = 3000;
                            h.m_handSpeed = 8;
                            h.m_hanbBackspeed = 22;
                            h.m_Backtimer = 1500;
                            h.m_timer = 0;
                        }
                        break;
                    case 99://point limite FLyn
                        // Moves from phase 2 to phase 3, adds load group 3, and sets
                        // garbagePosition 1500 units below ChallengeDownFlyn3.
                        if (m_currentPhase == 2)
                        {
                            m_currentPhase = 3;
                            LevelLoader.m_remoteLoadGroup.Add(3);
                            LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("ChallengeDownFlyn3").getposition().Y + 1500f);
                            LevelLoader.challengeSpeed = 10f;
                        }
                        break;
                    case 98://point limite Ylok
                        if (m_currentPhase == 5)
                        {
                            LevelLoader.m_remoteLoadGroup.Add(5);
                            LevelLoader.garbagePosition = new Vector2(LevelLoader.garbagePosition.X, LevelLoader.getWorldTag("ChallengeLUp1").getposition().Y - 128f);
                            LevelLoader.challengeSpeed = 10f;
                        }
                        break;
                    case 200://activation Ywok
                        if (m_currentPhase == 5)
                        {
                            // Restarts the Ywok meteor stage from step 0 after 200 ms and sends a
                            // Hand1 clone from 512 left of and 1024 above YwokFirstHand.
                            m_currentPhase = 5;
                            crushCount = 0;
                            crushTimer = 200;
                            Vector2 pos = LevelLoader.getWorldTag("YwokFirstHand").getposition() + new Vector2(-512.0f, -1024.0f);
                            GarbageHand h = CopyHand("Hand1", pos, COLLID_WITH.None);
                            h.m_downTimer = 4000;
                            h.m_handSpeed = 6.5f;
                            h.m_hanbBackspeed = 8;
                            h.m_timer = 0;
                        }
                        break;
                    case 201://activation f2 Ywok
                        if (m_currentPhase == 5)
                        {
                            // Setting the counter to 1000 stops the Ywok meteors. This hand uses
                            // Full restitution and motor speeds of 60.
                            crushCount = 1000;
                            crushTimer = 1000;
                            Vector2 pos = LevelLoader.getWorldTag("YwokSecondHand").getposition() + new Vector2(-512.0f, 2048.0f);
                            GarbageHand h = CopyHand("Hand4", pos, COLLID_WITH.Full);
                            ((Box2dObject)LevelLoader.getObjectByName(h.m_name).po).Restitution_Type = COLLID_WITH.Full;
                            h.m_downTimer = 4000;
                            h.m_handSpeed = h.m_hanbBackspeed = 60;
                            h.m_timer = 0;
                        }
                        break;
                    case 202://activation f3 Ywok
                        if (m_currentPhase == 5)
                        {
                            crushCount = 1000;
                            LevelLoader.challengeSpeed = 15;
                            crushTimer = int.MaxValue;
                            // Two hands close in from opposite sides of YwokPlateform2Hand, 2000
                            // units to the left and 1200 to the right, and hold their first motion
                            // for 12 s. The timer stays parked.
                            Vector2 pos1 = LevelLoader.getWorldTag("YwokPlateform2Hand").getposition() + new Vector2(-2000.0f, 0f);
                            GarbageHand h = CopyHand("Hand3", pos1, COLLID_WITH.None);
                            h.m_downTimer = 12000;
                            h.m_handSpeed = h.m_hanbBackspeed = 40;
                            h.m_timer = 0;
                            pos1 = LevelLoader.getWorldTag("YwokPlateform2Hand").getposition() + new Vector2(1200.0f, 0f);
                            GarbageHand h1 = CopyHand("Hand5", pos1, COLLID_WITH.None);
                            h1.m_downTimer = 12000;
                            h1.m_handSpeed = h1.m_hanbBackspeed = 40;
                            h1.m_timer = 0;
                            LevelLoader.getDraftByName("ywokEnd2Hands").m_Activable = true;
                        }
                        break;
                    case 203://activation f4 Ywok
                        if (m_currentPhase == 5)
                        {
                            // Code 203 leaves phase 5 for phase 6 with a parked timer, and load
                            // group 6 is added.
                            m_currentPhase = 6;
                            crushCount = 1000;
                            LevelLoader.challengeSpeed = 15;
                            crushTimer = int.MaxValue;
                            LevelLoader.m_remoteLoadGroup.Add(6);
                        }
                        break;
                    case 204://activation ennemie
                        // Code 204 sets phase 5 from any phase without touching the timer or the
                        // counter.
                        m_currentPhase = 5;
                        break;
                }
            }
        }

    }
}
