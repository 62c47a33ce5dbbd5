/*
 * Moves game objects along a path of editor nodes as a current. The constructor records each
 * node's filled state. initialise samples a Catmull-Rom curve through the nodes and creates a
 * physics body with a 40×40 box at the first node. Start and AddDraftTaker enrol objects, and
 * update then advances them frame by frame, ejecting each through onExit when it reaches an
 * unfilled node, the path end or leaves the draft state, or when CheckInputValidity reports a jump
 * towards an unfilled node. OnSwitch swaps particle effects on vision changes. initialise must run
 * before update, Start or AddDraftTaker, since they index m_Catmulnode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Drafts;
using Box2D.net;
using Microsoft.Xna.Framework.Input;
using DrateLin.Actor.Players;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Actor.Gameobject;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.ToMapParticule;
using DrateLin.Engine;
using DrateLin.Actor;
using DrateLin.Engine.Sound;

namespace DrateLin.Controller
{
    public class Draft
    {
        /// <summary>
        /// Set by Start and cleared when a Player leaves through onExit; read back by isStarted.
        /// </summary>
        private bool m_Started;
        /// <summary>
        /// Catmull-Rom samples built by initialise, four per gap between consecutive editor nodes,
        /// so sample k belongs to editor node k / 4; e.g. 3 editor nodes give 8 samples, and the
        /// last editor node itself is never sampled.
        /// </summary>
        public List<draftNodeEditor> m_Catmulnode;
        private float m_GlobalTime;
        public bool m_Activable;
        /// <summary>
        /// Sum of every editor node's m_speed, computed once in the constructor.
        /// </summary>
        public float TotaleTravelTime;
        /// <summary>
        /// Written by isInFrustrum; update ejects all travellers while it is false.
        /// </summary>
        public bool inFrustrum = false;
        /// <summary>
        /// Per-object travel state: current sample index, progress in thousandths of a sample gap,
        /// step vector and speed. Start and AddDraftTaker fill it with Dictionary.Add, which throws
        /// if the object is already present.
        /// </summary>
        public Dictionary<GameObject, draftTravelInfo> m_InDraftList = new Dictionary<GameObject, draftTravelInfo>();
        /// <summary>
        /// Filled state per editor node, copied from the editor with first and last forced to true;
        /// a false entry ejects travellers leaving that node's samples, and CheckInputValidity can
        /// flip it to true.
        /// </summary>
        private Dictionary<draftNodeEditor, bool> m_isFullList;
        /// <summary>
        /// Objects passed to onExit during the current update; removal from m_InDraftList is
        /// deferred because onExit still reads the object's entry.
        /// </summary>
        public List<GameObject> m_removeList = new List<GameObject>();
        private ParticleGameSystem m_particleSystem;
        private ParticleGameSystem m_emptySytem;
        private ParticleGameSystem m_slotIndicator;
        /// <summary>
        /// Milliseconds until the next DraftTakers spawns in SHADOW vision; starts at 1000, update
        /// resets it to 200 after each spawn and OnSwitch zeroes it for an immediate spawn.
        /// </summary>
        public float DraftTakerSpawnTime = 1000;

        public draftsEditor m_draftEditor { get; set; }

        private PhysicEngine PhysicEngine { get; set; }
        private ParticleManager ParticleManager { get; set; }

        public Body m_body;
        private AudioEngine AudioEngine { get; set; }

        private LevelContainer levelLoader { get; set; } 

        /// <summary>
        /// Sets m_draftEditor.isFull to the AND of every node's isFull, e.g. nodes {true, false,
        /// true} give false, before the ends are forced full in m_isFullList only, so the editor
        /// flag still reflects the stored end values. Dictionary.Add throws if the same node object
        /// appears twice in NodeList.
        /// </summary>
        public Draft(draftsEditor d, PhysicEngine engine, LevelContainer l, ParticleManager p,AudioEngine a)
        {
           
            levelLoader = l;
            ParticleManager = p;
            AudioEngine = a;
            PhysicEngine = engine;
            m_draftEditor = d;
            m_Catmulnode = new List<draftNodeEditor>();
            m_GlobalTime = 0.0f;
            m_isFullList = new Dictionary<draftNodeEditor, bool>();
            TotaleTravelTime = 0;
            m_draftEditor.isFull = true;
            foreach (draftNodeEditor editor in d.NodeList)
            {
                m_draftEditor.isFull &= editor.isFull;
                m_isFullList.Add(editor, editor.isFull);
                TotaleTravelTime += editor.m_speed;    
            }
            // Entry and exit nodes count as filled here whatever the editor stored.
            m_isFullList[d.NodeList[0]] = true;
            m_isFullList[d.NodeList[d.NodeList.Count-1]] = true;
            m_Activable = d.Activable;
            
        }

        /// <summary>
        /// Needs at least two editor nodes. Temporarily adds mirrored end nodes so every real gap
        /// has the four control points Catmull-Rom needs, samples each gap, removes the mirrors,
        /// then builds the physics body and, for activable drafts, starts the non-foreground
        /// effects.
        /// </summary>
        public void initialise()
        {
            // Draft Node initialisation
            draftNodeEditor baseStartNode = new draftNodeEditor();
            // Reflects node 1 through node 0: nodes at (10,0) and (20,0) give a phantom start at
            // (0,0), so the curve leaves node 0 heading along the first gap.
            baseStartNode.position = m_draftEditor.NodeList[0].position * 2 - m_draftEditor.NodeList[1].position; 

            draftNodeEditor baseEndNode = new draftNodeEditor();
            baseEndNode.position = m_draftEditor.NodeList[m_draftEditor.NodeList.Count - 1].position * 2 - m_draftEditor.NodeList[m_draftEditor.NodeList.Count - 2].position;    
            
            draftNodeEditor interpolationNode;
            
            m_draftEditor.NodeList.Insert(0, baseStartNode);
            m_draftEditor.NodeList.Add(baseEndNode);
            // In the extended list, real gaps run from index 1 to Count - 3; each iteration uses
            // one point either side as tangent controls.
            for (int nodeIndex = 1; nodeIndex < m_draftEditor.NodeList.Count - 2; nodeIndex++)
            {
                // Samples t = 0, 0.25, 0.5, 0.75; t = 1 is the next gap's t = 0, so no point is
                // duplicated.
                for (int intNode = 0; intNode < 4; intNode++)
                {
                    Vector2 position = Vector2.CatmullRom(m_draftEditor.NodeList[nodeIndex - 1].position,
                                                          m_draftEditor.NodeList[nodeIndex].position,
                                                          m_draftEditor.NodeList[nodeIndex + 1].position,
                                                          m_draftEditor.NodeList[nodeIndex + 2].position,
                                                          intNode * 1.0f / 4);

                    interpolationNode = new draftNodeEditor();
                    interpolationNode.position = position;
                    // Each sample carries the speed of the node starting its gap; update divides
                    // travel progress by it.
                    interpolationNode.m_speed = m_draftEditor.NodeList[nodeIndex].m_speed;
                    m_Catmulnode.Add(interpolationNode);
                }
            }
            // Removing the phantoms restores NodeList so indices again match m_isFullList and the
            // k / 4 mapping.
            m_draftEditor.NodeList.RemoveAt(0);
            m_draftEditor.NodeList.RemoveAt(m_draftEditor.NodeList.Count - 1);

            BodyDef bodyDef = new BodyDef();
            m_body = this.PhysicEngine.CreateBody(bodyDef);
            PolygonShape shape = new PolygonShape();
            // GetPrimitive is the 40×40 square at the first node, so the box is centred on it;
            // extents are halved and divided by BOX2D_SPEED_RATIO to go from pixels to physics
            // units.
            Vector2 center = new Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height / 2);
            Vector2 extents = new Vector2(GetPrimitive().Width / (2 * Constants.BOX2D_SPEED_RATIO), GetPrimitive().Height / (2 * Constants.BOX2D_SPEED_RATIO));
            shape.SetAsBox(extents.X, extents.Y);
            Fixture f = m_body.CreateFixture(shape, 0.0f);
            f._userData = new fixtureUserData();
                        

            //body position set to the middle of the PO
            m_body.Position = center / Constants.BOX2D_SPEED_RATIO;
            m_body._userData = new DraftContactSolver(this, levelLoader.GameContext);
            
            if(m_draftEditor.Activable)
            {
                // SHADOW takes OnSwitch's non-foreground branch: inner current particle and an
                // immediate taker spawn.
                OnSwitch(Vision_Layer.SHADOW);
            }
        }

        /// <summary>
        /// Enrols an object entering the draft and puts it into the DRAFT state with ground-only
        /// collisions; ignored for non-activable drafts. The first step aims from the object's
        /// centre towards sample 1. Players also get fixed facing, the entry particle at node 0 and
        /// the current sounds.
        /// </summary>
        public void Start(GameObject g)
        {
            if (!m_Activable)
            {
                return;
            }
            m_InDraftList.Add(g, new draftTravelInfo());
            m_InDraftList[g].m_Step = m_Catmulnode[1].position - g.GetCenterPosition();
            m_InDraftList[g].m_Step.Normalize();
            m_Started = true;
            g.po.m_State = PlayerStates.DRAFT;
            g.cSolver.m_Restitution= COLLID_WITH.NORESTITUTION;
            g.cSolver.m_collidWith = COLLID_WITH.GROUND;
            g.po.m_canMove = true;
            g.m_vulnerable = true;
            g.killAllStateParticles();
            if(g is Player)
            {
                g.m_noFlip = true;
                g.po.m_direction = Direction.RIGHT;
                Vector2 pos = m_draftEditor.NodeList[0].realpositionFloat;
                ParticleManager.PlayParticle("draft_in", pos);
                g.stopStateSounds();
                AudioEngine.PlayFx("Flyn_normal", "Flyn_courantdair", false);
                AudioEngine.PlayFx("Flyn_normal", "Flyn_courant_in", false);
            }
        }

        /// <summary>
        /// Sets inFrustrum when any editor node's primitive corner lies inside the viewport,
        /// stopping at the first hit; m_isFullList.Count equals the node count, so every node can
        /// be tested.
        /// </summary>
        public void isInFrustrum(Rectangle Viewport)
        {
            for (int i = 0; i < m_isFullList.Count; i++)
            {
                if (Viewport.Contains(m_draftEditor.NodeList[i].primitive.X, m_draftEditor.NodeList[i].primitive.Y))
                {
                    inFrustrum = true;
                    return;
                }
            }
            inFrustrum = false;
        }

        /// <summary>
        /// Spawns a 20×20 DraftTakers and enrols it directly, without Start's activable check.
        /// travelTime 640 means that on its first update it already sits roughly two thirds along
        /// the first gap.
        /// </summary>
        public void AddDraftTaker()
        {
            PhysicObject p = levelLoader.createPhysicObject(new Rectangle(0, 0, 20, 20), "noname");
            DraftTakers g = new DraftTakers(this, ParticleManager, p, levelLoader);
            g.m_noFlip = true;
            m_InDraftList.Add(g, new draftTravelInfo());
            m_InDraftList[g].m_Step = m_Catmulnode[1].position - m_Catmulnode[0].position;
            m_InDraftList[g].m_Step.Normalize();
            m_InDraftList[g].travelTime = 640;
            levelLoader.AddObject(g, 0);
        }

        /// <summary>
        /// Shows the empty-slot bubble and slot indicator at the first unfilled node the
        /// enumeration yields and stops there; nothing is shown when every node is filled. Y is
        /// negated for the particle position, as with the other node particles.
        /// </summary>
        private void playEmptyTicule()
        {
            foreach(draftNodeEditor nd in m_isFullList.Keys)
            {
                if(!m_isFullList[nd])
                {
                    m_emptySytem = ParticleManager.PlayParticle("bulle_courrant_slot", nd.getCenterPosition() * new Vector2(1,-1));
                    slotIndicatorParticle(nd);
                    return;
                }
            }
        }

        /// <summary>
        /// Same search as playEmptyTicule but only refreshes the indicator; update calls it while
        /// the player is being switched, and the indicator effect depends on the player type.
        /// </summary>
        private void slotIndicatorParticle()
        {
            foreach (draftNodeEditor nd in m_isFullList.Keys)
            {
                if (!m_isFullList[nd])
                {
                    slotIndicatorParticle(nd);
                    return;
                }
            }
        }

        /// <summary>
        /// Skipped in FOREGROUND vision. The previous indicator is killed first, so at most one
        /// exists; the effect chosen depends on whether the current player is a Flyn.
        /// </summary>
        private void slotIndicatorParticle(draftNodeEditor nd)
        {
            if (levelLoader.GameContext.vision == Vision_Layer.FOREGROUND)
                return;

            ParticleManager.instantKillSystem(m_slotIndicator);
            if (levelLoader.getPlayer() is Flyn)
                m_slotIndicator = ParticleManager.PlayParticle("slot_bulle_in", nd.getCenterPosition() * new Vector2(1, -1), (GameObject)null, 0.0f, 2);
            else
                m_slotIndicator = ParticleManager.PlayParticle("slot_flyn", nd.getCenterPosition() * new Vector2(1, -1), (GameObject)null, 0.0f, 2);
        }
        /// <summary>
        /// Per-frame driver; does nothing for non-activable drafts. Offscreen, every enrolled
        /// object with a body is ejected and the list emptied. Onscreen, 1000 travel units cross
        /// one sample gap: at speed 1 and 16 ms per frame travelTime grows 4 × 16 = 64 per frame,
        /// so a gap takes about 16 frames.
        /// </summary>
        public void update(GameTime dt)
        {
            if (!m_Activable)
            {
                return;
            }

            // A changed vision layer re-selects the effects; the handler receives the previous
            // layer, not the new one.
            if (levelLoader.GameContext.OldVision != levelLoader.GameContext.vision)
            {
                OnSwitch(levelLoader.GameContext.OldVision);
            }
            if (!inFrustrum)
            {
                if (m_InDraftList.Keys.Count < 1)
                {
                    return;
                }
                List<GameObject> keyList = new List<GameObject>(m_InDraftList.Keys);
                foreach (GameObject obj in keyList)
                {
                    if (obj.m_body == null)
                        continue;
                    onExit(obj);                    
                }
                m_InDraftList.Clear();
            }
            else
            {
                if (levelLoader.GameContext.vision == Vision_Layer.SHADOW)
                {
                    // Counts down by elapsed milliseconds; a negative value spawns a taker and
                    // restarts the countdown at 200 ms.
                    DraftTakerSpawnTime -= dt.ElapsedGameTime.Milliseconds;
                    if (DraftTakerSpawnTime < 0)
                    {
                        AddDraftTaker();
                        DraftTakerSpawnTime = 200f;
                    }
                }
                if (levelLoader.GameContext.switchingPlayer)
                {
                    slotIndicatorParticle();
                }
                m_GlobalTime += dt.ElapsedGameTime.Milliseconds;
                List<GameObject> keyList = new List<GameObject>(m_InDraftList.Keys);
                foreach (GameObject obj in keyList)
                {
                    if (obj.m_body == null)
                        continue;
                    
                    draftTravelInfo pointInfo = m_InDraftList[obj];
                    float speedratio = pointInfo.m_currentSpeed;
                    // DraftTakers ignore node speeds and always advance at ratio 1.
                    if(obj is DraftTakers)
                    {
                        speedratio = 1.0f;
                    }
                    pointInfo.travelTime += 4 * dt.ElapsedGameTime.Milliseconds/ speedratio;
                    computeAngle(obj);
                    if (obj is Player)
                    {
                        // A player knocked out of DRAFT is ejected but still processed this frame;
                        // m_removeList may then hold it more than once, which Dictionary.Remove
                        // tolerates since a missing key only returns false.
                        if (obj.po.m_State != PlayerStates.DRAFT)
                        {
                            onExit(obj);
                        }
                        // Plays the air sound on the last sample before an editor node when about
                        // to cross it, if any node was unfilled in the editor.
                        if (((pointInfo.currentNode+1) % 4 == 0) && (pointInfo.travelTime > 1000))
                        {
                            if (!m_draftEditor.isFull)
                            {
                                AudioEngine.PlayFx("Flyn_normal", "Flyn_air", false);
                            }
                        }
                        // A true result ejects the player with the death sound and skips the
                        // movement below.
                        if (CheckInputValidity(obj))
                        {
                            AudioEngine.PlayFx("Flyn_normal", "Flyn_death", false);
                            onExit(obj);
                            continue;
                        }
                    }

                    // Crossing 1000 finishes a sample gap; before moving on, the editor node
                    // owning the current sample must be filled, else the object is ejected there.
                    if (pointInfo.travelTime > 1000)
                    {

                        // Integer division maps the sample to its editor node: samples 4 to 7
                        // belong to node 1.
                        draftNodeEditor n = m_draftEditor.NodeList[pointInfo.currentNode / 4];
                        if (!m_isFullList[n])
                        {
                            onExit(obj);
                        }
                        else
                        {
                            // Subtracting rather than zeroing keeps the overshoot, e.g. 1030
                            // leaves 30 on the next gap.
                            pointInfo.travelTime -= 1000;
                            // The last usable sample is Count - 2 because movement always
                            // interpolates towards currentNode + 1.
                            if (pointInfo.currentNode < m_Catmulnode.Count - 2)
                            {
                                ++pointInfo.currentNode;
                                pointInfo.m_currentSpeed = this.m_Catmulnode[m_InDraftList[obj].currentNode].m_speed;
                                // Step points from the object to the next sample, scaled down by
                                // the new sample's speed and by 1000; speed is set to ten times it
                                // so computeAngle sees the heading.
                                pointInfo.m_Step = 1 / pointInfo.m_currentSpeed * (m_Catmulnode[pointInfo.currentNode + 1].position - obj.GetCenterPosition());
                                pointInfo.m_Step /= 1000;
                                obj.speed = pointInfo.m_Step * 10;
                                // Linear blend between the two samples at fraction travelTime /
                                // 1000, converted to physics units; e.g. travelTime 250 places the
                                // body a quarter of the way.
                                obj.m_body.Position = m_Catmulnode[pointInfo.currentNode].position / Constants.BOX2D_SPEED_RATIO + 0.001f * pointInfo.travelTime * (m_Catmulnode[pointInfo.currentNode + 1].position - m_Catmulnode[pointInfo.currentNode].position) / Constants.BOX2D_SPEED_RATIO;
                            }
                            else
                            {
                                onExit(obj);
                            }
                        }
                    }
                    else
                    {
                        obj.speed = pointInfo.m_Step * 10;
                        obj.m_body.Position = m_Catmulnode[pointInfo.currentNode].position / Constants.BOX2D_SPEED_RATIO + 0.001f * pointInfo.travelTime * (m_Catmulnode[pointInfo.currentNode + 1].position - m_Catmulnode[pointInfo.currentNode].position) / Constants.BOX2D_SPEED_RATIO;
                    }
                }
                // Flushes everything onExit queued this frame.
                foreach (GameObject b in m_removeList)
                {
                    m_InDraftList.Remove(b);
                }
                m_removeList.Clear();
            }
        }
        /// <summary>
        /// FOREGROUND restarts the main particle as the outer current effect and shows the first
        /// empty slot; any other layer restarts it as the inner effect, zeroes the taker timer and
        /// kills the empty-slot and indicator particles. The old main system is killed first in
        /// both branches, so only one runs.
        /// </summary>
        public void OnSwitch(Vision_Layer vision)
        {
            if(vision == Vision_Layer.FOREGROUND)
            {
                ParticleManager.forceKillParticle(m_particleSystem);
                m_particleSystem = null;
                m_particleSystem= ParticleManager.PlayParticle("draft", m_draftEditor.NodeList[0].realpositionFloat);
                playEmptyTicule();

            }
            else
            {
                ParticleManager.forceKillParticle(m_particleSystem);
                m_particleSystem = null;
                DraftTakerSpawnTime = 0;
                m_particleSystem = ParticleManager.PlayParticle("draft_inne", m_draftEditor.NodeList[0].realpositionFloat);
                ParticleManager.forceKillParticle(m_emptySytem);
                ParticleManager.instantKillSystem(m_slotIndicator);
            }
        }
        /// <summary>
        /// Eases obj.angle towards the heading of obj.speed; zero speed targets angle 0 along +X.
        /// Acos gives 0 to π and the sign of Y picks the half-plane; the target is then shifted by
        /// whole turns to lie within π of the current angle so the turn goes the short way. Each
        /// call covers a fifth of the gap: current 0 and target π/2 give about 0.314.
        /// </summary>
        static void computeAngle(GameObject obj)
        {
            Vector2 newVector = Vector2.UnitX;
            float angleobj = 0.0f;
            if (obj.speed != Vector2.Zero)
            {
                newVector = Vector2.Normalize(obj.speed);
            }
            if (newVector.Y < 0)
            {
                angleobj = -(float)Math.Acos((double)newVector.X);
            }
            else
            {
                angleobj = (float)Math.Acos((double)newVector.X);
            }

            while(angleobj - obj.angle > Math.PI)
            {
                angleobj -= (float)(2 * Math.PI);
            }
            while(angleobj - obj.angle < -Math.PI)
            {
                angleobj += (float)(2 * Math.PI);
            }
            
            obj.angle = (4 * obj.angle + angleobj) / 5;
        }
        /// <summary>
        /// 40×40 pixel square centred on the first editor node's primitive; initialise sizes the
        /// physics box from it.
        /// </summary>
        public Rectangle GetPrimitive()
        {
            return new Rectangle(m_draftEditor.NodeList[0].primitive.X - 20, m_draftEditor.NodeList[0].primitive.Y - 20, 40, 40);
        }
        /// <summary>
        /// Examines sample indices currentNode and currentNode + 1 (i = -1 and 0). When one starts
        /// an editor node (a multiple of 4, except at sample 0), a Flyn player with wings left who
        /// presses jump fills that node, spends a wing and moves the empty-slot marker on.
        /// Otherwise it looks at the editor node after that sample's own; returns true only when
        /// both passes take that path, jump is reported pressed on both and the node checked on the
        /// second pass is unfilled.
        /// </summary>
        public bool CheckInputValidity(GameObject obj)
        {
            bool HasCheckFalse = false;
            for (int i = -1; i < 1; i++)
            {
                // Integer and float division agree only for multiples of 4: currentNode 3 at i = 0
                // gives 4 / 4 == 1.0, so node 1 can be filled while on sample 3 or 4, before
                // update checks it on leaving sample 4.
                if (((m_InDraftList[obj].currentNode + i  + 1) / 4 == (m_InDraftList[obj].currentNode + i  + 1) / 4f) && (m_InDraftList[obj].currentNode != 0))
                {
                    draftNodeEditor n = m_draftEditor.NodeList[(m_InDraftList[obj].currentNode + i + 1) / 4];
                    if (!m_isFullList[n] && levelLoader.GameContext.CurrentLevelContext.m_currentLevelWings >0 && obj is Flyn)
                    {
                        if (levelLoader.getPlayer().JumpPressed() || levelLoader.getPlayer().SpecialJumpPressed())
                        {
                            m_isFullList[n] = true;
                            levelLoader.GameContext.CurrentLevelContext.m_currentLevelWings--;
                            ParticleManager.PlayParticle("bulle_courrant_pose", n.getCenterPosition() * new Vector2(1, -1));
                            ParticleManager.forceKillParticle(m_emptySytem);
                            ParticleManager.instantKillSystem(m_slotIndicator);
                            playEmptyTicule();
                        }
                    }
                }
                else
                {
                    // Trace: currentNode 5 gives index 5 / 4 + 1 = 2 on both passes (6 / 4 + 1 =
                    // 2), so a jump with node 2 unfilled returns true, while a filled node 2
                    // resets the flag before the second press check.
                    draftNodeEditor n = m_draftEditor.NodeList[(m_InDraftList[obj].currentNode + i + 1) / 4 + 1];
                    if (m_isFullList[n])
                    {
                        HasCheckFalse = false;
                    }
                    if(levelLoader.getPlayer().JumpPressed() || levelLoader.getPlayer().SpecialJumpPressed())
                    {
                        if (HasCheckFalse)
                        {
                            return true;
                        }
                         HasCheckFalse = true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Queues the object for removal and restores normal play: default contact solver, NORMAL
        /// state, flipping, zero speed, two jumps and no rumble. The dictionary entry must still
        /// exist because its step is normalised here. Players also clear m_Started and get the exit
        /// particle, sounds and static animation; DraftTakers run their own exitDraft.
        /// </summary>
        public void onExit(GameObject obj)
        {
            m_removeList.Add(obj);
            obj.ResetContactSolver();
            obj.po.m_canMove = true;
            obj.po.m_State = PlayerStates.NORMAL;
            obj.m_noFlip = false;
            GamePad.SetVibration((PlayerIndex)0, 0.0f, 0.0f);
            //promote normalization of direction
            m_InDraftList[obj].m_Step = Vector2.Normalize(m_InDraftList[obj].m_Step);
            obj.speed = Vector2.Zero;
            obj.m_jumpCount = 2;
            if (obj is Player)
            {
                m_Started = false;
                Vector2 pos = (obj.GetCenterPosition() - obj.gameposition);
                ParticleManager.PlayParticle("draft_out", pos, obj);
                obj.angle = 0.0f;
                obj.m_myMachine.playStaticAnim();
                AudioEngine.StopFx("Flyn_normal", "Flyn_courantdair");
                AudioEngine.PlayFx("Flyn_normal", "Flyn_courant_out", false);
                AudioEngine.StopFx("Flyn_normal", "Flyn_fake_courant");
                obj.resetJump();
            }
            else if(obj is DraftTakers)
                ((DraftTakers)obj).exitDraft();
        }

        /// <summary>
        /// Drops every traveller without calling onExit, so their state is not reset here, then
        /// destroys the physics body and stops the current sounds.
        /// </summary>
        public void clearDraft()
        {
            m_InDraftList.Clear();
            PhysicEngine.DestroyBody(m_body);
            AudioEngine.StopFx("Flyn_normal", "Flyn_courantdair");
            AudioEngine.StopFx("Flyn_normal", "Flyn_fake_courant");
        }
        /// <summary>
        /// Builds a unit quad with matching texture coordinates for sample i, skewing its edges
        /// horizontally along the bend of the curve. Neighbour indices wrap modulo the sample
        /// count. For i &gt; 0 the left edge uses half the turn from the incoming to the outgoing
        /// segment, the right edge half the turn from the outgoing to the following segment; the
        /// offset is 64·tan(half-turn) + 1 divided by the outgoing segment's length.
        /// </summary>
        public void computeTriangle(int i, RenderManager rm)
        {
            VertexPositionTexture[] v = new VertexPositionTexture[4];
            
            v[0].Position = new Vector3(0, 0, 0);
            v[0].TextureCoordinate = new Vector2(0,0);
            v[1].Position = new Vector3(1, 0, 0);
            v[1].TextureCoordinate = new Vector2(1,0);
            v[2].Position = new Vector3(0, 1, 0);
            v[2].TextureCoordinate = new Vector2(0,1);
            v[3].Position = new Vector3(1, 1, 0);
            v[3].TextureCoordinate = new Vector2(1,1);

            int index = (i + 1) % m_Catmulnode.Count;
            int jindex = (i - 1 + m_Catmulnode.Count) % m_Catmulnode.Count;
            int kindex = (i + 2) % m_Catmulnode.Count;

            float cur = 0;
            float next;
            float angle;
            float amplitude;
            float tangenteY;

            if (i > 0)
            {
                // A vertical segment gets slope ±100000, otherwise dy/dx; when dy is nonzero the
                // slope becomes an angle via atan, plus about π for leftward segments, while a
                // horizontal segment keeps the raw slope 0.
                cur = 100000 * Math.Sign(m_Catmulnode[i].primitive.Y - m_Catmulnode[jindex].primitive.Y);
                if (m_Catmulnode[i].primitive.X != m_Catmulnode[jindex].primitive.X)
                {
                    cur = (float)(m_Catmulnode[i].primitive.Y - m_Catmulnode[jindex].primitive.Y) / (float)(m_Catmulnode[i].primitive.X - m_Catmulnode[jindex].primitive.X);
                }
                if (m_Catmulnode[i].primitive.Y != m_Catmulnode[jindex].primitive.Y)
                {
                    if (m_Catmulnode[i].primitive.X < m_Catmulnode[jindex].primitive.X)
                        cur = (float)Math.Atan((double)cur) + 3.14159f;
                    else
                        cur = (float)Math.Atan((double)cur);
                }
                amplitude = (new Vector2((float)m_Catmulnode[i].primitive.X, (float)m_Catmulnode[i].primitive.Y) - new Vector2((float)m_Catmulnode[index].primitive.X, (float)m_Catmulnode[index].primitive.Y)).Length();
                next = 100000 * Math.Sign(m_Catmulnode[index].primitive.Y - m_Catmulnode[i].primitive.Y);
                if (m_Catmulnode[index].primitive.X != m_Catmulnode[i].primitive.X)
                {
                    next = (float)(m_Catmulnode[index].primitive.Y - m_Catmulnode[i].primitive.Y) / (float)(m_Catmulnode[index].primitive.X - m_Catmulnode[i].primitive.X);
                }

                if (m_Catmulnode[index].primitive.Y != m_Catmulnode[i].primitive.Y)
                {
                    if (m_Catmulnode[index].primitive.X < m_Catmulnode[i].primitive.X)
                        next = (float)Math.Atan((double)next) + 3.14159f;
                    else
                        next = (float)Math.Atan((double)next);

                }
                else
                {
                    // A horizontal outgoing segment pointing right ends the method before either
                    // edge is skewed.
                    if (m_Catmulnode[index].primitive.X > m_Catmulnode[i].primitive.X)
                    {
                        return;
                    }
                }

                angle = (next - cur) / 2;
                // Example: incoming angle 0 and outgoing π/2 give a half-turn of π/4, tan 1,
                // tangenteY 65; over a 100-pixel segment the left vertices shift by 0.65 in
                // opposite directions.
                tangenteY = 64 * (float)Math.Tan((double)angle) + 1;

                v[0].Position = new Vector3(-0.01f, 0, 0) - new Vector3(tangenteY/amplitude, 0, 0);
                v[2].Position = new Vector3(-0.01f, 1, 0) + new Vector3(tangenteY / amplitude, 0, 0);
            }

            if (i > 0)
            {
                amplitude = (new Vector2((float)m_Catmulnode[i].primitive.X, (float)m_Catmulnode[i].primitive.Y) - new Vector2((float)m_Catmulnode[index].primitive.X, (float)m_Catmulnode[index].primitive.Y)).Length();
                next = 100000 * Math.Sign(m_Catmulnode[index].primitive.Y - m_Catmulnode[i].primitive.Y);
                if (m_Catmulnode[index].primitive.X != m_Catmulnode[i].primitive.X)
                {
                    next = (float)(m_Catmulnode[index].primitive.Y - m_Catmulnode[i].primitive.Y) / (float)(m_Catmulnode[index].primitive.X - m_Catmulnode[i].primitive.X);
                }

                if (m_Catmulnode[index].primitive.Y != m_Catmulnode[i].primitive.Y)
                {
                    if (m_Catmulnode[index].primitive.X < m_Catmulnode[i].primitive.X)
                        next = (float)Math.Atan((double)next) + 3.14159f;
                    else
                        next = (float)Math.Atan((double)next);
                }

                cur = 100000 * Math.Sign(m_Catmulnode[kindex].primitive.Y - m_Catmulnode[index].primitive.Y);
                if (m_Catmulnode[kindex].primitive.X != m_Catmulnode[index].primitive.X)
                {
                    cur = (float)(m_Catmulnode[kindex].primitive.Y - m_Catmulnode[index].primitive.Y) / (float)(m_Catmulnode[kindex].primitive.X - m_Catmulnode[index].primitive.X);
                }

                if (m_Catmulnode[kindex].primitive.Y != m_Catmulnode[index].primitive.Y)
                {
                    if (m_Catmulnode[kindex].primitive.X < m_Catmulnode[index].primitive.X)
                        cur = (float)Math.Atan((double)cur) + 3.14159f;
                    else
                        cur = (float)Math.Atan((double)cur);
                }

                angle = (float)((cur - next) / 2);
                tangenteY = 64* (float)Math.Tan((double)angle) + 1;

                // The second-to-last sample gets an unskewed right edge.
                if (i == m_Catmulnode.Count - 2)
                {
                    tangenteY = 0;
                }

                v[1].Position = new Vector3(1, 0, 0) + new Vector3(tangenteY / amplitude, 0, 0);
                v[3].Position = new Vector3(1, 1, 0) - new Vector3(tangenteY / amplitude, 0, 0);
            }
        }
        /// <summary>
        /// True from Start until a Player leaves through onExit.
        /// </summary>
        public bool isStarted()
        {
            return m_Started;
        }
    }
}
