/*
 * Implements a floating slot that a Flyn player fills or empties by holding the special jump while
 * touching it. Contact with a Flyn sets CollidUpdate, so each update runs OnCollideUpdate. That
 * method counts singTime up in steps of 16 and, past a threshold, calls sendBulle to launch a
 * bubble actor between the slot and a point near the top-left of the view. A full slot pushes its
 * tagged parent body, or itself, with a force scaled by Strength on every update. isDirty is set
 * by sendBulle and by vision or player switches, and makes the next update rebuild the slot's
 * particles; Draw maps the same fill state onto shader parameters.
 */
using System;

using DrateLin;
using DrateLin.Engine;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Actor.Gameobject;
using DrateLin.Engine.Script;
using DrateLin.Engine.Physic;
using DrateLin.Engine.Shader;
using ToMapEditor.Selectable;
using DrateLin.Engine.Shader.Shaders;
using DrateLin.Engine.Background;
using ToMapEditor.Selectable.Physicobject;

using Microsoft.Xna.Framework;
using Box2D.net;
using Box2D.net.Dynamics;
using Box2D.net.Collision;
using DrateLin.Engine.ToMapParticule;
using DrateLin.Actor.Enemies;

namespace DrateLin.Actor.Gameobject
{
    class B2Slot : GameObject
    {
        /// <summary>
        /// Set while a Flyn touches this slot; update calls OnCollideUpdate only while it is true.
        /// </summary>
        public bool CollidUpdate = false;
        /// <summary>
        /// Hold timer: grows by 16 on each OnCollideUpdate call made with the special jump held. It
        /// is reset on contact start, on contact end, when the jump is not held, and in sendBulle.
        /// </summary>
        public float singTime = 0;
        /// <summary>
        /// Set by OnCollideUpdate while a SUBTILE fill is in progress; Draw passes it to the shader
        /// for slots that are not full.
        /// </summary>
        public bool filling = false;
        /// <summary>
        /// Copied from the editor slot in intialise; it multiplies the -700 force applied on each
        /// update while the slot is full.
        /// </summary>
        public float Strength;
        GameCamera m_camera;
        /// <summary>
        /// Object named by the editor slot's Tag; it receives the force while the slot is full and
        /// is objectA of the revolute joints.
        /// </summary>
        B2GameObject parent;
        /// <summary>
        /// Particle system currently attached to the slot; particleSlotIsDirty replaces it or kills
        /// it.
        /// </summary>
        ParticleGameSystem m_slotSystem;

        public bool isFull { get { return (po as B2BulleSlot).isFull; } }
        /// <summary>
        /// Set once a fill has launched its bubble; while true, update only syncs the angle and
        /// skips the force and the hold handling.
        /// </summary>
        public bool WaitingForBulle = false;
        /// <summary>
        /// Starts true so the first update builds the particle system.
        /// </summary>
        bool isDirty = true;
        public B2Slot(PhysicObject po, LevelContainer l, GameCamera Camera)
            :
            base(po, l)
        {
            m_camera = Camera;
        }
        public override void intialise()
        {
            base.intialise();

            // The center is X plus half the width and Y minus half the height; e.g. a 64 by 64
            // primitive at (100, 300) gives (132, 268).
            this.setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            this.m_body.ResetMassData();
            this.m_fixture.SetDensity(0.1f);
            this.m_fixture._userData = new DrateLin.Engine.Physic.ContactSolver.fixtureUserData(); 

            this.m_noFlip = true;
            // Collision rules mark this object as a SLOT that reacts only to the player, with no
            // restitution response.
            cSolver.m_type = COLLID_WITH.SLOT;
            cSolver.m_collidWith = COLLID_WITH.PLAYER;
            cSolver.m_Restitution = COLLID_WITH.NONE;
           this.m_fixture.SetFriction(0);
            this.m_fixture.SetRestitution(0);
            // Angular and linear damping let the slot settle after a push instead of spinning or
            // drifting freely.
            this.m_body.SetAngularDamping(5f);
            this.m_body.SetLinearDamping(2f);
            m_rotateCenter = new Vector2(po.GetBox().Width / 2, po.GetBox().Height / 2);

   

            Strength = (po as B2BulleSlot).Strength;

            // Mass data is rewritten with the center at the body origin and with mass and
            // rotational inertia cut to a tenth; e.g. a mass of 2 becomes 0.2.
            MassData data = new MassData();
            m_body.GetMassData(ref data);
            data.center = Vector2.Zero;
            data.mass = data.mass / 10f;
            data.I = data.I / 10f;
            
            m_body.SetMassData(ref data);
            
            B2BulleSlot bs = po as B2BulleSlot;
            if (bs != null)
            {
                if (!string.IsNullOrEmpty(bs.Tag))
                {
                    parent = LevelLoader.getObjectByName(bs.Tag) as B2GameObject;

                    // A parent that is found puts the slot one sub-layer above it.
                    if (parent != null)
                    {
                        (po).m_subLayer =  (parent.po).m_subLayer + 1 ;
                    } 
                    // Four revolute joints from the parent (objectA) to this slot (objectB) are
                    // queued in the level's joint list, rotated by i × 1.57 radians: 0, 1.57, 3.14
                    // and 4.71. They are added whenever Tag is set, even if no parent object was
                    // found.
                    for (int i = 0; i < 4; i++)
                    {

                        B2EditorJoin joint = new B2EditorJoin();
                        joint.name = bs.name + "inGameJoint";
                        joint.objectB = bs.name;

            
                        joint.objectA = bs.Tag;
                        joint.dampingRatio = 2147483647;
                        joint.frequencyHz = 0;
                        joint.type = JoinType.REVOLUTE;
                        // Each joint primitive starts at the slot's box position and has a fixed
                        // size of 100 by 5.
                        joint.primitive = new Rectangle(bs.GetBox().X, bs.GetBox().Y, 100, 5);
                        joint.rotation = i * 1.57f;
                        joint.m_groupe = bs.m_groupe;
                        LevelLoader.LSD.B2Joins.Add(joint);                    
                    }
                }
            }
        }

        /// <summary>
        /// Only a Flyn starts the hold logic; singTime restarts so that each new contact begins
        /// from zero.
        /// </summary>
        public override void OnCollide(GameObject obj)
        {
            if (obj is Flyn)
            {
                CollidUpdate = true;
                singTime = 0;
            }
        }
        /// <summary>
        /// Leaving contact stops both the in and the out sound, so a sound started mid-hold does
        /// not keep playing.
        /// </summary>
        public override void LeaveContact(GameObject obj)
        {
            if (obj is Flyn)
            {
                AudioEngine.StopFx("Environnement", "Flotteurs_out");
                AudioEngine.StopFx("Environnement", "Flotteurs_in");
                CollidUpdate = false;
                singTime = 0;
            }
        }
        
        /// <summary>
        /// Widens the reported rectangle to a fixed 256 by 256 area, moving X and Y back by 128
        /// plus half the original size. For example, a base rectangle (500, 300, 64, 64) becomes
        /// (340, 140, 256, 256).
        /// </summary>
        public override Rectangle GetPrimitive()
        {
            Rectangle r = base.GetPrimitive();
            r.X = r.X - (128 + r.Width / 2);

            r.Y = r.Y - (128 + r.Height / 2);
            r.Width = 256;
            r.Height = 256;
            return r;
        }
        public override void onTopCollid(GameObject obj)
        {
            base.onTopCollid(obj);
        }

        /// <summary>
        /// Rebuilds the slot's particles from the current player, vision layer and fill state. For
        /// a Flyn, a full or waiting slot shows slot_bulle_out only if it is reversible and vision
        /// is INNE, and an empty slot shows slot_bulle_in only in SUBTILE vision. For any other
        /// player, slot_flyn plays on reversible slots and on non-reversible slots that are not
        /// full.
        /// </summary>
        void particleSlotIsDirty()
        {
            // The flag is cleared and the old system killed first, so each rebuild starts from
            // nothing.
            isDirty = false;
            ParticleManager.instantKillSystem(m_slotSystem);
            if (LevelLoader.getPlayer() is Flyn)
            {
                if (isFull || WaitingForBulle)
                {
                    if (LevelLoader.GameContext.vision == Vision_Layer.INNE && (po as B2BulleSlot).isReversible)
                    {
                        // The position is relative to gameposition, plus 2 units on X, because the
                        // system is attached to this object.
                        m_slotSystem = ParticleManager.PlayParticle("slot_bulle_out", this.GetCenterPosition() - this.gameposition + new Vector2(2, 0), this, 0, 2);
                    }
                    else
                    {
                        ParticleManager.forceKillParticle(m_slotSystem);
                    }
                }
                else
                {

                    if (LevelLoader.GameContext.vision == Vision_Layer.SUBTILE)
                    {
                        m_slotSystem = ParticleManager.PlayParticle("slot_bulle_in", this.GetCenterPosition() - this.gameposition + new Vector2(2, 0), this, 0, 2);
                    }
                    else
                    {
                        ParticleManager.forceKillParticle( m_slotSystem);
                    }
                }
            }
            else 
            {
                 if ((po as B2BulleSlot).isReversible)
                    {
                        m_slotSystem= ParticleManager.PlayParticle("slot_flyn", this.GetCenterPosition() - this.gameposition + new Vector2(2, 0), this, 0, 2);
                    }
                    else                    
                    {

                if (!isFull)
                {
                    m_slotSystem = ParticleManager.PlayParticle("slot_flyn", this.GetCenterPosition() - this.gameposition + new Vector2(2, 0), this, 0, 2);
                }
                    }


            }

        }

        public override void update(GameTime dt)
        {
            // The particle choice depends on both vision and player, so a change of either
            // invalidates it.
            if (LevelLoader.GameContext.vision != LevelLoader.GameContext.OldVision || LevelLoader.GameContext.switchingPlayer) isDirty = true;
            if (isDirty == true) particleSlotIsDirty();

            // While the slot waits for the bubble, only the rotation sync and base update run,
            // with no buoyancy force and no hold handling.
            if (this.WaitingForBulle)
            {
                // The body angle is negated into angle only for the length of base.update and then
                // zeroed, so only that update sees the rotation.
                this.angle = -m_body.GetAngle();
                base.update(dt);
                angle = 0;
                return;
            }
            if ((po as B2BulleSlot).isFull)
            {

 
                // If the parent's body is gone, this slot is marked for removal as well.
                if (parent != null)
                {
                    if (parent.m_body == null)
                    {
                        po.ToRemove = true;
                    }
                    else
                    {
                        // The force on Y is -700 × Strength; e.g. Strength 2 gives -1400. It is
                        // applied to the parent at the slot's center divided by BOX2D_SPEED_RATIO.
                        parent.applyForce(new Vector2(0, -700 * Strength), (GetCenterPosition() - 0 * parent.GetCenterPosition()) / DrateLin.Engine.Constants.BOX2D_SPEED_RATIO);
                    }
                }
                else
                {
                    // Without a parent, the slot pushes itself.
                    this.applyForce(new Vector2(0, -700 * Strength));
                }
            }

            if (CollidUpdate) OnCollideUpdate();

            this.angle = -m_body.GetAngle();
            base.update(dt);
            angle = 0;
        }

        /// <summary>
        /// Runs on each update while a Flyn touches the slot. With the special jump held, singTime
        /// grows by 16 per call. An empty slot fills in SUBTILE vision once singTime passes
        /// Constants.singTime and wings remain, and a full reversible slot empties in INNE vision
        /// past the same threshold. When the jump is not held the timer resets, and a release also
        /// stops the in and out sounds.
        /// </summary>
        public void OnCollideUpdate()
        {
            if (LevelLoader.getPlayer().SpecialJumpDown())
            {
                singTime += 16;

                if (!(po as B2BulleSlot).isFull)
                {
                   
                    if (LevelLoader.GameContext.vision == Vision_Layer.SUBTILE)
                    {
                        // singTime equals 16 only on the first held call, so the sound starts once
                        // per hold.
                        if (singTime == 16) AudioEngine.PlayFx("Environnement", "Flotteurs_in", false);
                        filling = true;
                        // The fill stops when the level's wings minus the player's m_singSlot is
                        // below one; e.g. 3 wings with m_singSlot at 3 gives 0.
                        if (LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings - LevelLoader.getPlayer().m_singSlot < 1)
                        {
                            filling = false;
                            return;
                        }
                    }
                    // With no wings at all, a hold longer than 200 only restarts the timer.
                    if (LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings == 0 && singTime > 200)
                    {
                        singTime = 0; return;
                    }
                    LevelLoader.getPlayer().m_singSlot++;
                    if (LevelLoader.GameContext.vision == Vision_Layer.SUBTILE && LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings > 0 && singTime > DrateLin.Engine.Constants.singTime)
                    {
                        LevelLoader.getPlayer().m_singSlot++;
                        if (LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings > 0)
                        {
                        }
                        else {
                            AudioEngine.PlayFx("Environnement", "Flotteurs_ok", false);
                        }
                        // The slot enters the waiting state and sends a bubble with direction 1,
                        // which spends a wing in sendBulle. The m_singSlot increment and decrement
                        // around this cancel out.
                        WaitingForBulle = true;
                        LevelLoader.getPlayer().m_singSlot--;
                        sendBulle(1);
                    }
                }
                else
                {
                    // A full slot that is not reversible cannot be emptied.
                    if (!(po as B2BulleSlot).isReversible) return;
                    if (LevelLoader.GameContext.vision == Vision_Layer.INNE && singTime == 16) AudioEngine.PlayFx("Environnement", "Flotteurs_out", false);
                    if (LevelLoader.GameContext.vision == Vision_Layer.INNE && singTime > DrateLin.Engine.Constants.singTime)
                    {
                        AudioEngine.PlayFx("Environnement", "Flotteurs_ok", false);
                        (po as B2BulleSlot).isFull = false;
                        // isFull is cleared before sendBulle(-1), which sends the bubble from the
                        // slot toward the screen point.
                        sendBulle(-1);
                    }

                }
            }
            else
            {
                // Sounds stop only on the release frame, but the timer resets on every call made
                // without the jump held.
                if (LevelLoader.getPlayer().SpecialJumpReleased())
                {
                    AudioEngine.StopFx("Environnement", "Flotteurs_out");
                    AudioEngine.StopFx("Environnement", "Flotteurs_in");
                }
                singTime = 0;
            }
        }

        /// <summary>
        /// Creates a 64 by 64 bubble actor that travels between this slot and a point near the
        /// top-left of the view. Direction 1 (fill) sends it from that point to the slot, spends a
        /// wing, plays the HUD particle, runs the slot's script and links the bubble to this slot.
        /// Any other value sends it from the slot to the point with m_isGoingtoFlyn set.
        /// </summary>
        public void sendBulle(int direction)
        {
            // The fill state changes here, so the particles are rebuilt and the hold timer
            // restarts.
            isDirty = true;
            singTime = 0;
            PhysicObject po =LevelLoader.createPhysicObject(new Rectangle(0, 0, 64, 64), "collectible.png");
            BulleParticleActor part = new BulleParticleActor(po, LevelLoader, m_camera);
            part.po.m_canMove = true;
            // The camera position is flipped on Y into game coordinates, moved to the view's
            // top-left corner and then moved 150, 125 pixels inward at the current zoom. For
            // example, camera (1000, -500), a 1280 by 720 game area and zoom 1 give (1000, 500) -
            // (640, 360) + (150, 125) = (510, 265).
            Vector2 target = m_camera.Position * new Vector2(1, -1) - m_camera.GameAreaSize / (2 * m_camera.m_Zoom) + new Vector2(150, 125) / m_camera.m_Zoom;
            LevelLoader.AddObject(part, 0);
            part.m_orientation = target - GetCenterPosition();
            // Normalizing a zero vector would divide by zero, so the orientation stays zero when
            // the slot sits on the target. It always points from the slot to the target, even
            // after direction 1 swaps start and target.
            if (part.m_orientation != Vector2.Zero)
            {
                part.m_orientation = Vector2.Normalize(target - GetCenterPosition());
            }           
            part.startpos = GetCenterPosition();
            part.target = target;
            part.m_isGoingtoFlyn = true;
            if (direction == 1)
            {
                part.startpos = target;
                part.target = GetCenterPosition();
                part.m_isGoingtoFlyn = false;
                AudioEngine.PlayFx("Environnement", "Flotteurs_out", false);
                LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings--;
                ParticleManager.PlayParticle("bulle_out",new Vector2(135, 110), null, 0, 3);
                runScript();
                part.slot = this;
            }
            else
            {
                ParticleManager.PlayParticle("bulle_out_slot", this.GetCenterPosition()-this.gameposition, this);
            }
            part.force = 40;
        }

        /// <summary>
        /// Runs each line of the object's scriptId as a script call. The first space-separated word
        /// names the script, the whole word array is passed as arguments, and this slot is set as
        /// the parent. An unknown name ends the loop, so later lines do not run.
        /// </summary>
        void runScript()
        {
                string _string = po.scriptId;
                var actions = _string.Split(new char[]{'\n'});
                foreach (var action in actions)
                {
                    string[] args = action.Split(new char[] { ' ' });

                    ScriptInstance script = LevelLoader.getScript(args[0]);
                    if (script == null)
                    {
                        return;
                    }
                    script.m_parent = this;
                    ScriptManager.RunOnly(script, args);
                }

            
        }

        public override string getTechniqueName()
        {
            return "Sprites";
        }

        /// <summary>
        /// The slot counts as visible when its axis-aligned box overlaps the camera's scaled
        /// viewport.
        /// </summary>
        public override bool IsInFrustrum(RenderManager renderManager)
        {
            if (!renderManager.Camera.ScaledViewport.Intersects(GetAabbBox())) return false;
            return true;
        }

        /// <summary>
        /// Sets the shader parameters from the slot's state before drawing. The shader is chosen by
        /// reversibility and starts inactive. A full slot is active in INNE vision and shows m_Full
        /// falling from 1 as the hold goes on. An empty slot is active in SUBTILE vision and shows
        /// singTime over Constants.singTime, clamped to 0..1, or 1 while it waits.
        /// </summary>
        public override void Draw(RenderManager rm)
        {
            angle = 0;
            TexQuadRenderer tqr = rm.TexQuadRenderer;
            tqr.m_wrapRatio = Vector2.One;
            if ((po as B2BulleSlot).isReversible)
            {
                rm.ShaderManager.SwitchShader("slotreversible", getTechniqueName());
                (rm.ShaderManager.m_currentShader as bulleAncreShader).isActive = false;
            }
            else
            {
                rm.ShaderManager.SwitchShader("slotirreversible", getTechniqueName());
                (rm.ShaderManager.m_currentShader as bulleAncreShader).isActive = false;
            }
            rm.ShaderManager.applyTransition = true;
            if ((po as B2BulleSlot).isFull)
            {
                (rm.ShaderManager.m_currentShader as bulleAncreShader).filling = true;
                // A full slot that is not reversible stops here and is not drawn.
                if (!(po as B2BulleSlot).isReversible) return;
                if (LevelLoader.GameContext.vision == Vision_Layer.INNE)
                {
                    (rm.ShaderManager.m_currentShader as bulleAncreShader).isActive = true;
                }
                // While a Flyn holds the jump in INNE vision, the fill drains as singTime over
                // 1000; e.g. singTime 250 gives 0.75.
                if (LevelLoader.getPlayer() is Flyn && LevelLoader.getPlayer().SpecialJumpDown() && LevelLoader.GameContext.vision == Vision_Layer.INNE)
                {
                    (rm.ShaderManager.m_currentShader as bulleAncreShader).m_Full = (1000-singTime)/1000f;
                }
                else
                {
                    (rm.ShaderManager.m_currentShader as bulleAncreShader).m_Full = 1f;
                }
            }
            else
            {
                (rm.ShaderManager.m_currentShader as bulleAncreShader).filling = filling;

                if (LevelLoader.GameContext.vision == Vision_Layer.SUBTILE)
                {
                    (rm.ShaderManager.m_currentShader as bulleAncreShader).isActive = true;
                }
                if (WaitingForBulle)
                {
                    (rm.ShaderManager.m_currentShader as bulleAncreShader).m_Full = 1f;
                }
                else
                {
                    if ((LevelLoader.getPlayer() is Flyn && LevelLoader.getPlayer().SpecialJumpDown() && LevelLoader.GameContext.vision == Vision_Layer.SUBTILE) || WaitingForBulle)
                    {
                        (rm.ShaderManager.m_currentShader as bulleAncreShader).m_Full = MathHelper.Clamp(singTime / DrateLin.Engine.Constants.singTime, 0, 1);
                    }
                    else
                    {
                        (rm.ShaderManager.m_currentShader as bulleAncreShader).m_Full = 0f;
                    }
                }
            }
            (rm.ShaderManager.m_currentShader as bulleAncreShader).m_PersonnalRandom = (Math.Abs(po.primitive.X + po.primitive.Y) + 3.14f) % 3.14f ;
            // m_PersonnalRandom above gives each slot a fixed value from 0 to 3.14 based on its
            // position; e.g. X + Y = 10 gives 13.14 % 3.14 ≈ 0.58. Those values are stored on the
            // shader even when the slot is hidden and nothing is drawn.
            if (!this.m_visible) return;
                tqr.Width = 258;
                tqr.Height = 258;
                tqr.rotation = 0;
                tqr.worldScaleVector = new Vector2(1);
                // The 258 by 258 quad is placed 160 (128 + 32) units back on X and Y from
                // gameposition.
                tqr.Position = new Vector3((this.gameposition.X - 128f - 32f), (this.gameposition.Y - 128f - 32f), 0f);
                rm.ShaderManager.setCurrentShaderParams();
                rm.DrawTechnique(getTechniqueName());

                // The collision outline is drawn only when the render manager's BoiteDeCol flag is
                // on.
                if (rm.BoiteDeCol) this.drawPrimitive(rm);
        }

        public void StopSlotSound(string type) 
        {
        }
    }
}
