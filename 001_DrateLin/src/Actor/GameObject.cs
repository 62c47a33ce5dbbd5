/*
 * Base class for level actors: it ties an editor-side physic object (po) to a Box2D body, an
 * optional Scaleform animation (m_apm) and a list of tracked 3D sound emitters. The constructor
 * takes engine services from the level container and assigns a load ID. intialise must run before
 * update, speed, positioning or contact code, since it creates the body, fixture and contact
 * solver they read. Each update with a body syncs the body type with po.m_canMove, applies a
 * pending teleport, steps the animation queue, rebuilds gameposition from the body, and
 * repositions or drops sounds. Drawing uses either the Scaleform render or a shader quad, and
 * CompareTo orders objects by sublayer, load ID, then name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateLin.Actor;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using DrateLin.Engine.Sound;
using DrateLin.Engine.Physic.ContactSolver;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using Fmod.net;
using DrateLin.Engine.ToMapParticule;
using Box2D.net;
using FX3D = DrateLin.Engine.Sound.AudioEngine.FX3D;

namespace DrateLin.Actor
{
    /// <summary>
    /// Base joueur & ennemy
    /// </summary>
    public abstract class GameObject : IContactListener, IComparable<GameObject>, IDisposable, iRenderTargetUser
    {
        #region attribut
        private Vector2 m_oSpeed;
        public bool m_firstUpdate = true;
        public Vector2 m_WallNormal;
        protected Vector2 m_groundNormal;
        /// <summary>
        /// Contact normals gathered between two updates; update empties this list at its end
        /// whenever the object has a body.
        /// </summary>
        public List<Vector2> m_normalList = new List<Vector2>();
        protected float m_freezeControl;
        public Rectangle m_AABB;
        public bool m_isInFrustrum;
        public Players.stateMachine m_myMachine;
        public RenderTarget2D m_myTarget;
        public Body m_body;
        public Fixture m_fixture;
        public bool m_contactEnable; 
        public bool m_restitutionEnable;
        public gameobjectContactSolver cSolver;

        public bool m_collideWithObject = false;
        /// <summary>
        /// Taken from the level container's load counter in the constructor and used as the second
        /// sort key in CompareTo.
        /// </summary>
        public float m_uniqueGameID = 0.0f;
        public bool applyTransition = true;
        /// <summary>
        /// position du joueur en queue de comete
        /// </summary>
        public Vector2 m_teleportAt;
        /// <summary>
        /// position courante;
        /// </summary>
        public Vector2 gameposition
        {
            get { return _gameposition; }
            set { _gameposition = value; }
        }
        
        private Vector2 _gameposition;
        /// <summary>
        /// force constance appliqué au joueur
        /// </summary>
        /// <param name="force"></param>
        public void applyForce(Vector2 force)
        {
            // Pushes at the body's world center, so this overload needs intialise to have run: the
            // center is read before the other overload's null check.
            applyForce(force, m_body.GetWorldCenter());
        }
        /// <summary>
        /// force constance appliqué au joueur
        /// </summary>
        /// <param name="force"></param>
        /// <param name="center">position app </param>
        public void applyForce(Vector2 force, Vector2 center)
        {
            // With no body the force is silently ignored.
            if (m_body != null)
            {
                m_body.ApplyForce(force, center);
            }
        }

        public List<FX3D> m_Sound;

        public Vector2 speed
        {
            get
            {
                // Velocity is in Box2D units, not the pixel units of gameposition.
                return m_body.GetLinearVelocity();
            }
            set
            {
                m_body.SetLinearVelocity(value);
                // The setter flips facing only past ±0.1, unless m_noFlip is set. Setting (-2, 0)
                // while on the ground gives LEFT and m_isWalking true. A value between -0.1 and
                // 0.1 leaves both direction and walking as they were.
                if (m_body.GetLinearVelocity().X < -0.1)
                {
                    if (!m_noFlip)
                        po.m_direction = Direction.LEFT;
                    m_isWalking = m_onGround;
                }
                if (m_body.GetLinearVelocity().X > 0.1)
                {
                    if (!m_noFlip)
                        po.m_direction = Direction.RIGHT;
                    m_isWalking = m_onGround;
                }
            }
        }
        /// <summary>
        /// pour les mode switch exclu/pas de position à set sur le moment 
        /// </summary>
        private void updateSpeedLinkedStuff()
        {
            // Called every update. Facing uses a wider ±0.5 band than walking's 0.1, so an X
            // velocity of 0.3 on the ground counts as walking but does not flip the sprite.
            if (!m_noFlip)
            {
                if (m_body.GetLinearVelocity().X < -0.5)
                    po.m_direction = Direction.LEFT;
                if (m_body.GetLinearVelocity().X > 0.5)
                    po.m_direction = Direction.RIGHT;
            }
            if ((Math.Abs(m_body.GetLinearVelocity().X) > 0.1f) && m_onGround)
            {
                m_isWalking = true;
            }
            else
            {
                m_isWalking = false;
            }
        }
        /// <summary>
        /// is colliding with something
        /// </summary>
        public int m_IsColliding { get; set; }
        /// <summary>
        /// Collission face
        /// </summary>
        public bool m_FrontCollision { get; set; }
        /// <summary>
        /// collission with wall
        /// </summary>
        public bool m_IsOnWall { get; set; }
        public bool m_disableRopeCollision { get; set; }
        /// <summary>
        /// joueur est en train de marcher
        /// </summary>
        public bool m_isWalking { get; set; }
        /// <summary>
        /// pour detecter changement de direction du joueur
        /// </summary>
        public bool m_wasWalking { get; set; }
        /// <summary>
        /// l'objet est affiché
        /// </summary>
        public bool m_visible { get; set; }
        /// <summary>
        /// l'objet peut subir des degats
        /// </summary>
        public bool m_vulnerable { get; set; }
        /// <summary>
        /// is on ground
        /// </summary>
        public bool m_onGround { get; set; }
        /// <summary>
        /// on vient d'entrer en collision au sol (a etait reset dans decision)
        /// </summary>
        public bool m_groundCollidDeteced { get; set; }
        /// <summary>
        /// joueur est en corde
        /// </summary>
        public bool m_onRope { get; set; }
        /// <summary>
        /// number of jump the player has made 
        /// </summary>
        public int m_jumpCount { get; set; }
        /// <summary>
        /// y de la ligne de detection de sol
        /// </summary>
        public float m_groundPosition { get; set; }
        /// <summary>
        /// y de la ligne de detection de corde
        /// </summary>
        public float m_ropePosition { get; set; }
        /// <summary>
        /// x de la ligne de detection de devant 
        /// </summary>
        public float m_frontPosition { get; set; }
        public float m_oSpeedLimit { get; set; }
        /// <summary>
        /// The setter only ever raises the remaining time: with 500 ms left, setting 200 keeps 500.
        /// Update subtracts elapsed milliseconds each frame, so the value drifts below zero when no
        /// freeze is active.
        /// </summary>
        public float FreezeControl { get { return m_freezeControl; } set { m_freezeControl = Math.Max(m_freezeControl, value); } }
        public bool m_noFlip { get; set; }
        public virtual float angle { get; set; }
        /// <summary>
        /// center de la rotation
        /// </summary>
        public Vector2 m_rotateCenter { get; set; }
        /// <summary>
        /// animation flash 
        /// </summary>
        public ScaleformNet.GFXAnimation m_apm { get; set; }

        public DrateLin.Engine.PhysicEngine PhysicEngine { get; set; }

        public DrateLin.Engine.ToMapParticule.ParticleManager ParticleManager { get; set; }

        public DrateLin.Engine.Sound.AudioEngine AudioEngine { get; set; }

        public DrateLin.Engine.LevelContainer LevelLoader { get; set; }

        public DrateLin.Engine.Script.ScriptManager ScriptManager { get; set; }
        
        public PhysicObject po { get; set; }
        public List<string> preparAnim = new List<string>();
        public bool forceChangeAnim = false;
        #endregion

        public bool m_renderToTexture = false;
        /// <summary>
        /// The level container must be non-null with a Game, since every service comes from it. po
        /// may be null here, but intialise and most later members dereference it.
        /// </summary>
        public GameObject(PhysicObject p, LevelContainer l)
        {
            this.LevelLoader = l;
            this.PhysicEngine = l.Game.PhysicEngine;
            this.ParticleManager = l.Game.ParticleManager;
            this.AudioEngine = l.Game.AudioEngine;
            this.ScriptManager = l.Game.ScriptManager;
            this.m_noFlip = false;
            this.angle = 0;
            po = p;
            m_isWalking = false;
            gameposition = new Vector2(0, 0);
            m_oSpeed = new Vector2(0);
            m_groundPosition = 0.0f;
            m_ropePosition = 0f;
            m_oSpeedLimit = 1.0f;
            if (po != null)
                po.m_State = PlayerStates.STAND;

            m_visible = true;
            m_vulnerable = true;
            m_Sound = new List<FX3D>();
            // Post-increment: this object gets the counter's current value and the container's
            // counter moves on, so IDs from one container are distinct.
            m_uniqueGameID = l.currentLoadID++;
        }
        public virtual void OnCollide(GameObject obj)
        {
            // Counts open contacts; LeaveContact takes one off, so the value stays positive while
            // any contact remains.
            m_IsColliding += 1;
        }
        public virtual void killAllStateParticles()
        {
        }
        public virtual void LeaveContact(GameObject obj)
        {
            m_IsColliding -= 1;
        }
        public virtual void onTopCollid(GameObject obj)
        {
            // Top collisions are routed through OnCollide so they are counted too.
            OnCollide(obj);
        }
        public virtual void intialise()
        {
            intialise(false);
        }
        /// <summary>
        /// Builds the physics body. Movable objects get a dynamic body with density 1, others a
        /// static body with density 0. The circle option uses half the primitive width scaled by
        /// boxRatio. The default option is a four-vertex polygon from createBodyAsShape.
        /// </summary>
        public virtual void intialise(bool asCircle=false,float boxRatio = 1.0f )
        {
            float density =1f;
            BodyDef d = new BodyDef();
            if (po.m_canMove)
            {
                d.type = BodyType.b2_dynamicBody;
                density = 1f;
            }
            else
            {
                d.type = BodyType.b2_staticBody;
                density = 0f;
            }
            m_body = PhysicEngine.CreateBody(d);
            // Lets Box2D put the body to sleep when it comes to rest.
            m_body.AllowSleeping(true);
            if (asCircle)
            {
                CircleShape d2 = new CircleShape();
                // A width of 64 with boxRatio 1 gives a radius of 32 / BOX2D_SPEED_RATIO in Box2D
                // units.
                d2._radius = boxRatio * this.GetPrimitive().Width / (2 * Constants.BOX2D_SPEED_RATIO);
                m_fixture = m_body.CreateFixture(d2, density);
            }
            else
            {
                PolygonShape d1 = new PolygonShape();
                Vector2[] verts = createBodyAsShape();
                // The count 4 matches the four corners createBodyAsShape always returns.
                d1.Set(verts, 4);
                m_fixture = m_body.CreateFixture(d1, density);
            }
            m_fixture._userData = new fixtureUserData();
            // Zero restitution and friction, so any bounce or grip must come from the contact
            // solver or gameplay code.
            m_fixture.SetRestitution(0);
            m_fixture.SetFriction(0);
            cSolver = new gameobjectContactSolver(this, LevelLoader.GameContext);
            cSolver.m_type = COLLID_WITH.GAMEOBJCT;
            // The contact solver is stored as the body's user data; canSwitch identifies the other
            // body's owner by testing this field's type.
            m_body._userData = cSolver;
            m_contactEnable = true;
            //calcul de la position du centre de rotation
            m_rotateCenter = new Vector2(po.primitive.Width, po.primitive.Height) / 2.0f;
            // When facing left the rotation center's X is negated, to match the mirrored quad
            // (worldScale.X = -1) used by ClassicDraw.
            if (po.m_direction == Direction.LEFT)
                m_rotateCenter = new Vector2(-po.primitive.Width, po.primitive.Height) / 2.0f;

            // Mirrors m_contactEnable, which was just set, so both start true.
            m_restitutionEnable = m_contactEnable;

            // Steps the animation 0.16 seconds once, in the same seconds unit that update passes
            // to Advance.
            if (m_apm != null)
                m_apm.Advance(0.16f);
        }
        /// <summary>
        /// Returns the body polygon in Box2D units: a box centered on the origin with half the
        /// primitive size, turned by po.rotation about the offset between the draw offset and the
        /// primitive center. po.rotation is negated only while the matrix is built and then
        /// restored, so po keeps its value. With a rotation of 0 the matrix is the identity and the
        /// corners stay axis-aligned.
        /// </summary>
        public Vector2[] createBodyAsShape()
        {
            Vector2[] verts = new Vector2[4];
            verts[0] = new Vector2(-GetPrimitive().Width, -GetPrimitive().Height) / (Constants.BOX2D_SPEED_RATIO*2f);
            verts[1] = new Vector2(GetPrimitive().Width, -GetPrimitive().Height) / (Constants.BOX2D_SPEED_RATIO * 2f);
            verts[2] = new Vector2(GetPrimitive().Width, GetPrimitive().Height) / (Constants.BOX2D_SPEED_RATIO * 2f);
            verts[3] = new Vector2(-GetPrimitive().Width, GetPrimitive().Height) / (Constants.BOX2D_SPEED_RATIO * 2f);

            //applique la rotation
            Matrix localMatrix = new Matrix();
            po.rotation *= -1;
                    localMatrix.M11 = (float)Math.Cos(po.rotation);
            localMatrix.M12 = (float)Math.Sin(-po.rotation);
            localMatrix.M21 = (float)Math.Sin(po.rotation);
            localMatrix.M22 = (float)Math.Cos(po.rotation);
            po.rotation *= -1;
            Vector2 CenterOfRotation = new Vector2(po.primitive.Width, po.primitive.Height) / 2.0f;
            Vector2 basePoint =  GetDrawdecalage();
            // The pivot is the primitive center measured from the draw offset, converted to Box2D
            // units. Each corner is moved to the pivot, rotated, then moved back.
            Vector2 RelativeCenterOfRotation = -(basePoint - CenterOfRotation);
            RelativeCenterOfRotation /= Constants.BOX2D_SPEED_RATIO;
            for (int i = 0; i < 4; i++)
            {
                Vector2 result = verts[i] - RelativeCenterOfRotation;
                Vector2 ratatinedPiont = new Vector2(result.X * localMatrix.M11 + result.Y * localMatrix.M12,
                                        result.X * localMatrix.M21 + result.Y * localMatrix.M22);
                
                verts[i] = ratatinedPiont + RelativeCenterOfRotation;
            }
            return verts;
        }


        public Vector2 getDrawOffset()
        {
            // The draw offset (center minus gameposition) minus half the primitive size, using
            // integer halves.
            Vector2 v = this.GetDrawdecalage() - (new Vector2((this.GetPrimitive().Width / 2), (this.GetPrimitive().Height / 2)));
            return v;
        }
        /// <summary>
        /// retourne le décalage de l"objet par rapport a la caméra,le fait plusieurs fois par frame à cause des int
        /// </summary>
        public virtual Vector2 GetDrawdecalage()
        {
            // GetCenterPosition is itself built from gameposition, so this is about half the
            // rotated box size. It is truncated toward zero. At angle 0, a 64x32 object at (10.5,
            // 20.5) has its center at (42, 36); subtracting gives (31.5, 15.5), which returns (31,
            // 15).
            Vector2 v = GetCenterPosition() - gameposition;
            Vector2 v2 = new Vector2((int)v.X, (int)v.Y);
            return v2;
        }
        public virtual Rectangle GetPoPrimitive()
        {
            // Uses the editor placement and editor size, not the live game position.
            return new Rectangle((int)po.m_editorPosition.X, (int)po.m_editorPosition.Y, po.primitive.Width, po.primitive.Height);
        }

        public virtual Rectangle GetPrimitive()
        {
            // While a Scaleform animation is attached, its size replaces the editor primitive
            // size. The position is the truncated gameposition.
            if (m_apm != null)
            {
                return new Rectangle((int)gameposition.X, (int)gameposition.Y, m_apm.Width, m_apm.Height);
            }
            else
            {
                return new Rectangle((int)gameposition.X, (int)gameposition.Y, po.primitive.Width, po.primitive.Height);
            }
        }
        /// <summary>
        /// Builds the rotated bounding box from the editor size. Unlike GetAabbBox, it does not
        /// shift Y up by the height at the end, so b.Y is the center plus half the rotated height.
        /// It also overwrites the cached m_AABB.
        /// </summary>
        public virtual Rectangle GetPoSizeAabbBox()
        {
            Rectangle b = GetPrimitive();
            int w = GetPoPrimitive().Width;
            int h = GetPoPrimitive().Height;
            int x = (int)gameposition.X;
            int y = (int)(gameposition.Y + 0);
            Vector2 center = new Vector2(x + w / 2, y - h / 2);
            //w et h sont en hauteur et larguer de la hitbox principale il faut donc recalculer la position du point top left
            b.Width = (int)(Math.Abs(Math.Cos(angle) * w) + Math.Abs(Math.Sin(angle) * h));
            b.Height = (int)(Math.Abs(Math.Cos(angle) * h) + Math.Abs(Math.Sin(angle) * w));
            b.X = (int)(center.X - Math.Abs(Math.Cos(angle) * w) / 2 - Math.Abs(Math.Sin(angle) * h) / 2);
            b.Y = (int)(center.Y + Math.Abs(Math.Cos(angle) * h) / 2 + Math.Abs(Math.Sin(angle) * w) / 2);
            m_AABB = b;
            return b;
        }
        /// <summary>
        /// Rotated axis-aligned box around the primitive center, also cached in m_AABB. At angle 0
        /// it equals GetPrimitive. For a 64x32 box at (10, 20) turned by π/2, the center is (42,
        /// 36) and the result is about (26, 4, 32, 64).
        /// </summary>
        public Rectangle GetAabbBox()
        {
            Rectangle b = GetPrimitive();
            int w = b.Width;
            int h = b.Height;
            int x = b.X;
            int y = b.Y + h;
            // y is the bottom edge, so y - h/2 is the vertical center. The halves use integer
            // division.
            Vector2 center = new Vector2(x + w / 2, y - h / 2);
            //w et h sont en hauteur et larguer de la hitbox principale il faut donc recalculer la position du point top left
            b.Width = (int)(Math.Abs(Math.Cos(angle) * w) + Math.Abs(Math.Sin(angle) * h));
            b.Height = (int)(Math.Abs(Math.Cos(angle) * h) + Math.Abs(Math.Sin(angle) * w));
            b.X = (int)(center.X - Math.Abs(Math.Cos(angle) * w) / 2 - Math.Abs(Math.Sin(angle) * h) / 2);
            b.Y = (int)(center.Y + Math.Abs(Math.Cos(angle) * h) / 2 + Math.Abs(Math.Sin(angle) * w) / 2);
            // Converts the Y computed from the center (the bottom edge) back to the top edge.
            b.Y = b.Y - b.Height;
            m_AABB = b;
            return b;
        }
        public virtual Rectangle GetCollidPrimitive()
        {
            return GetPrimitive();
        }
        public virtual Microsoft.Xna.Framework.BoundingBox GetBoundingBox()
        {
            // A one-unit-deep 3D box over the unrotated primitive.
            Rectangle p = GetPrimitive();
            Microsoft.Xna.Framework.BoundingBox b = new BoundingBox(
                new Vector3(p.X, p.Y, 0), new Vector3(p.X + p.Width, p.Y + p.Height, 1f)
                );
            return b;
        }
        public virtual Rectangle GetPercentPrimitive(float percent)
        {
            Rectangle PerPrim = GetPrimitive();
            // Shrinks or grows about the center. Percent 0.5 on (0, 0, 100, 40) gives (25, 10, 50,
            // 20).
            PerPrim.X = PerPrim.X + (int)(PerPrim.Width * (1 - percent) / 2);
            PerPrim.Y = PerPrim.Y + (int)(PerPrim.Height * (1 - percent) / 2);
            PerPrim.Width = (int)(PerPrim.Width * percent);
            PerPrim.Height = (int)(PerPrim.Height * percent);
            return PerPrim;
        }
        public virtual void setCenterPosition(Vector2 v)
        {
            //push box2d bpdy
            Rectangle x = GetPrimitive();
            // translation keeps the fractional part of gameposition that GetPrimitive truncates
            // away. The new center is then exactly v. The body is moved to v in Box2D units
            // straight away.
            Vector2 translation = gameposition - new Vector2(x.X, x.Y);
            this.gameposition = v - new Vector2((this.GetPrimitive().Width / 2), (this.GetPrimitive().Height / 2)) + translation;
            m_body.Position= v / Constants.BOX2D_SPEED_RATIO;
        }
        public virtual void SetTPPosition(Vector2 v)
        {
            Rectangle x = GetPrimitive();
            Vector2 translation = gameposition - new Vector2(x.X, x.Y);
            this.gameposition = v - new Vector2((this.GetPrimitive().Width / 2), (this.GetPrimitive().Height / 2)) + translation;
            // Same placement as setCenterPosition, but the body is only moved by the next update.
            // A target of exactly (0, 0) is indistinguishable there from "no teleport pending".
            m_teleportAt = v / Constants.BOX2D_SPEED_RATIO;
        }
        public virtual Vector2 GetCenterPosition()
        {
            return GetCenterPosition(1f);
        }
        public virtual Vector2 GetCenterPosition( float ratio)
        {
            Rectangle x = GetAabbBox();
            // ratio 1 gives the center, 0 the top-left corner and 2 the bottom-right corner of the
            // rotated box.
            Vector2 v = new Vector2(x.X + ratio * x.Width / 2f, x.Y + ratio * x.Height / 2f);
            return v;
        }


        public virtual void setBodyPosition(Vector2 position)
        {
            // Takes Box2D units and leaves gameposition alone; the next update derives
            // gameposition from the body.
            m_body.Position= position ;
        }
        public virtual void update(GameTime dt)
        {
            // Cleared before the null check, so even a body-less object leaves its first-update
            // state.
            m_firstUpdate = false;
            if (m_body == null)
            {
                // Without a body the object is flagged for removal and skips the rest of the
                // update.
                po.ToRemove = true;
                return;
            }
            // Applies a teleport stored by SetTPPosition, then clears it so it runs once.
            if (m_teleportAt != Vector2.Zero)
            {
                m_body.Position = m_teleportAt;
                m_teleportAt = Vector2.Zero;
            }
            // Keeps the body type and density in step with po.m_canMove, which can change at run
            // time. Static bodies use density 0, dynamic ones density 1.
            if (!po.m_canMove && m_body._type == BodyType.b2_dynamicBody)
            {
                m_body._type = BodyType.b2_staticBody;
                m_fixture.SetDensity( 0);
            }
            if (po.m_canMove && m_body._type == BodyType.b2_staticBody)
            {
                m_body._type = BodyType.b2_dynamicBody;
                m_fixture.SetDensity( 1);
            }

            // Saves the previous walking state before m_isWalking is reset here and rebuilt by
            // updateSpeedLinkedStuff.
            m_wasWalking = m_isWalking;
            m_freezeControl -= dt.ElapsedGameTime.Milliseconds;
            m_isWalking = false;
            if (m_apm != null)
            {
                // When rendering to a texture, the animation is drawn at the origin with no
                // rotation or scale, because the object's own transform is applied later by
                // ClassicDraw.
                if (m_renderToTexture)
                { 
                    m_apm.SetPosition(0f, 0f);
                    m_apm.SetRotation(0f);
                    m_apm.SetScale(1f, 1f);
                }
                else
                    SetGfxParams(LevelLoader.Game.RenderManager);
                
                m_apm.Advance(dt.ElapsedGameTime.Milliseconds / 1000f);
                // The animation queue is only stepped for objects with a Scaleform animation.
                baseStateMachineUpdate();
            }


            updateSpeedLinkedStuff();
            Vector2 activepos = m_body.GetPosition();
            // Converts the body position to pixels and subtracts the draw offset. The draw offset
            // is about half the box size, so gameposition becomes the top-left of a box centered
            // on the body.
            this.gameposition = activepos * Constants.BOX2D_SPEED_RATIO - GetDrawdecalage() ;

            List<FX3D> remo = new List<FX3D>();
            // Each tracked emitter follows the object's center, mapped into the audio X/Z plane.
            // Emitters the audio engine fails to update are collected first and stopped after the
            // loop. StopSound removes items from m_Sound, which cannot happen while the list is
            // being enumerated.
            foreach (FX3D f in m_Sound)
            {
                VECTOR v = new VECTOR();
                v.x = Position.X;
                v.y = Position.Z;
                if (!AudioEngine.modify3DFX(f, v))
                {
                    remo.Add(f);
                }
            }
            foreach (FX3D f in remo)
            {
                StopSound(f);
            }
            m_normalList.Clear();
        }

        /// <summary>
        /// Takes at most one queued animation name per call, and only when the current animation is
        /// on its last frame or a change is forced. An empty entry is dropped without switching. A
        /// "kill" entry returns before removal, so it stays at the head and nothing after it plays.
        /// With an empty queue, forceChangeAnim stays set.
        /// </summary>
        private void baseStateMachineUpdate()
        {
            if (m_apm.IsLastFrame || forceChangeAnim)
            {
                bool b = false; ;
                if (preparAnim.Count > 0)
                {
                    if (!string.IsNullOrEmpty(preparAnim[0]))
                    {
                        forceChangeAnim = false;
                        if (preparAnim[0].CompareTo("kill") == 0)
                            return;
                        b = true;
                        m_apm.SetAnimation(preparAnim[0],true);
                    }
                    else
                    {
                        b = true;
                    }
                }
                if (b)
                {
                    preparAnim.RemoveAt(0);
                }
            }
        }

        internal void clearTarget()
        {
            // If the target is already disposed, the reference is kept rather than nulled.
            if (m_myTarget != null && !m_myTarget.IsDisposed)
            {
                m_myTarget.Dispose();
                m_myTarget = null;
            }
        }

        public FX3D getSound(string name)
        {
            // Returns the first emitter with that name, or null when none matches.
            foreach (FX3D f in m_Sound)
            {
                if (f.name == name)
                {
                    return f;
                }
            }
            return null;
        }
        ///using the name as reference to stop the sound 
        public void StopSound(string name)
        {
            FX3D f = getSound(name);
            if (f != null)
            {
                // Nothing happens when no emitter has this name.
                AudioEngine.stop3dFX(f);
                m_Sound.Remove(f);
            }
        }
        ///using the reference to tget the right sound
        public void StopSound(FX3D sound)
        {

            // Stops the emitter even if it is not in m_Sound; Remove then simply finds nothing.
            AudioEngine.stop3dFX(sound);
            m_Sound.Remove(sound);

        }
        /// <summary>
        /// plays observers 3D sound
        /// </summary>
        /// <param name="group"></param>
        /// <param name="name"></param>
        public void playSound(string group, string name)
        {
            // The position relative to the player is passed to the audio engine as a direction in
            // the X/Z plane.
            VECTOR dir = new VECTOR();
            dir.x = this.Position.X - this.LevelLoader.getPlayer().Position.X;
            dir.y = 0;
            dir.y = this.Position.Z - this.LevelLoader.getPlayer().Position.Z;
            FX3D f = AudioEngine.Play3DFx(group, name, dir, name, false);
            if (f != null)
            {
                // Only emitters with an event are tracked, so only those are moved by update and
                // stopped by clearEmiter.
                if (f.evt != null)
                    this.m_Sound.Add(f);
            }
        }
        public virtual void stopStateSounds()
        {
            AudioEngine.StopFx("Green_Flyn", "Green_Flyn_Stick_Walk");
        }
        /// <summary>
        /// stop all emitters
        /// </summary>
        public void stopAllEmitters()
        {
            // Stops the emitters but keeps them in the list; clearEmiter also empties it.
            foreach (FX3D f in m_Sound)
            {
                AudioEngine.stop3dFX(f);
            }
        }
        /// <summary>
        /// reset emitter
        /// </summary>
        public void clearEmiter()
        {
            stopAllEmitters();
            m_Sound.Clear();
        }

        public virtual void executeIA()
        {

        }
        public void SetCurrentAnimation(string name)
        {
        }
        #region collision
        public virtual void resetJump()
        {
            // Used for any landing, and also called from the Box2D BeginContact and PostSolve
            // callbacks.
            m_onGround = true;
            po.m_State = PlayerStates.STAND;
        }
        public void ResetContactSolver()
        {
            // Re-tags the solver as BPM and makes it both collide and apply restitution with the
            // same six object kinds.
            cSolver.m_type = COLLID_WITH.BPM;
            cSolver.m_Restitution = COLLID_WITH.SM_CHAT | COLLID_WITH.BPM | COLLID_WITH.PLAYER | COLLID_WITH.THORNBUSH | COLLID_WITH.HITZONE | COLLID_WITH.GAMEOBJCT;
            cSolver.m_collidWith = COLLID_WITH.SM_CHAT | COLLID_WITH.BPM | COLLID_WITH.PLAYER | COLLID_WITH.THORNBUSH | COLLID_WITH.HITZONE | COLLID_WITH.GAMEOBJCT;
        }
        public virtual void onGroundCollide()
        {
            resetJump();
        }

        public virtual void quitGround()
        {
            // The check reads m_onGround before it is cleared, so the angle is only zeroed when
            // the object was already off the ground.
            if (!isOnGround())
            {
                angle = 0.0f;
            }
            m_onGround = false;
        }
        public virtual void onLeaveGround(Plateforme p)
        {
            quitGround();
        }
        public virtual void onLeaveGround()
        {
            quitGround();
        }

        #endregion
        public virtual void CheckPointReset(bool onDeath=false)
        {
            // Puts the object in RESPAWN, hidden, stopped and frozen (po.m_canMove false). The
            // next update then turns its body static.
            this.po.teinte = Color.White;
            this.setState(PlayerStates.RESPAWN);
            m_visible = false;
            // Zero velocity is inside the ±0.1 band of the speed setter, so facing is unchanged.
            speed = Vector2.Zero;
            m_body.SetLinearVelocity(Vector2.Zero);
            po.m_canMove = false;
            angle = 0;
        }
        /// <summary>
        /// quand il entre en collissision avec un mur
        /// </summary>
        public virtual void WallCollid()
        {
            m_IsOnWall = true;
        }
        /// <summary>
        /// quand il sort d'une collision avec un mur
        /// </summary>
        public virtual void WallQuit()
        {
            m_IsOnWall = false;
        }
        /// <summary>
        /// hit succès
        /// </summary>
        public virtual void onHit()
        {

        }
        #region drawing
        public bool isOnGround()
        {
            return m_onGround;
        }
        public virtual bool IsInFrustrum(RenderManager renderManager)
        {
            // Tests the rotated AABB against the camera's scaled viewport. This also refreshes
            // m_AABB and caches the result in m_isInFrustrum.
            m_isInFrustrum = true;
            if (!renderManager.Camera.ScaledViewport.Intersects(GetAabbBox()))
            {
                m_isInFrustrum = false;
            }
            return m_isInFrustrum;
        }
        public virtual void Draw(RenderManager renderManager)
        {
            // A Scaleform object draws directly unless it renders to a texture. In that case
            // DrawToTexture has put the output into po.sprite and the quad path draws it.
            if (m_apm != null)
            {
                if (m_renderToTexture)
                {
                    ClassicDraw(renderManager);
                }
                else
                {
                    gfxDraw(renderManager);
                }
            }
            else
            {
                ClassicDraw(renderManager);
            }
        }
        public void gfxDraw(RenderManager renderManager)
        {
            // After the Scaleform render, the render manager's draw setup and sampler state are
            // reset so the following quad draws use its own settings.
            m_apm.Render();
            renderManager.drawCount++;
            renderManager.InitializeDraw();
            renderManager.ResetSamplerState();
        }
        protected virtual void SetGfxParams(RenderManager renderManager)
        {
            // Scales by the camera's resolution zoom and mirrors X when facing left.
            Vector2 scale = Vector2.One * renderManager.Camera.m_ResolutionZoom;
            if (po.m_direction == Direction.LEFT)
                scale.X = scale.X * -1f;
            Vector2 realCenter = GetCenterPosition();
            // Bush and perforate states move the anchor up by half the height; the rope state
            // moves it up by the full height.
            if (po.m_State == PlayerStates.BUSH || po.m_State == PlayerStates.BUSH_FLASH || po.m_State == PlayerStates.PERFORATE)
            {
                realCenter = GetCenterPosition() - (float)GetPrimitive().Height * Vector2.UnitY / 2f;
            }
            if (po.m_State == PlayerStates.ROPE)
                realCenter -= (float)GetPrimitive().Height * Vector2.UnitY;
            Vector2 halfRatio = (renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale) / 2f;
            // World to screen: subtract the camera position with Y flipped, multiply by zoom, then
            // add half the scaled game area so the camera sits at the screen center.
            Vector2 pos = (realCenter - renderManager.Camera.Position * new Vector2(1f, -1f)) * renderManager.Camera.m_ResolutionZoom + halfRatio;
            m_apm.SetRotation(angle);
            m_apm.SetScale(scale.X, scale.Y);
            m_apm.SetPosition(pos.X, pos.Y + (float)GetPrimitive().Height * renderManager.Camera.m_ResolutionZoom / 2f);
        }
        /// <summary>
        /// Debug overlay that draws the collision rectangle as a half-transparent quad. Note its
        /// rotation is -angle, while ClassicDraw uses +angle.
        /// </summary>
        public void drawPrimitive(RenderManager renderManager)
        {
            renderManager.ShaderManager.SwitchShader("sprite", "normal");
            Texture2D tx = renderManager.Game.TextureManager.primitive;
            renderManager.SetDeviceTexture(tx);
            
            renderManager.TexQuadRenderer.Width = GetCollidPrimitive().Width;
            renderManager.TexQuadRenderer.Height = GetCollidPrimitive().Height;
            renderManager.TexQuadRenderer.rotation = -angle;
            renderManager.TexQuadRenderer.m_color = new Color(1, 1, 1, 0.5f);
            Vector2 textureSize0 = new Vector2(GetCollidPrimitive().Width,GetCollidPrimitive().Height);
            renderManager.TexQuadRenderer.m_RotateCenter = textureSize0 / 2f;
            renderManager.TexQuadRenderer.Position = new Vector3(this.GetCollidPrimitive().X, this.GetCollidPrimitive().Y, 0);
            renderManager.DrawQuad(false);
        }

        public virtual string getShaderName()
        {
            switch (po.shader)
            {
                case shaderType.GLOW:
                    return "sprite";
                case shaderType.HITZONE:
                    return "hitzone";
                case shaderType.BULLE:
                    return "bulle";
            }
            // Any shader value not listed here falls back to this fixed name.
            return "myShaderName";
        }

        public virtual string getTechniqueName()
        {
            switch (po.Technique)
            {
                case shaderTechnique.NORMAL:
                    return "normal";
                case shaderTechnique.HITZONE_ROTATE:
                    return "rotate";
                case shaderTechnique.HITZONE_TENTACLE:
                    return "tentacle";
                case shaderTechnique.BULLE_SUBTLE:
                    return "subtil";
                case shaderTechnique.BULLE_INNE:
                    return "inne";
                case shaderTechnique.BULLE_SUBTLE_ROTATE:
                    return "subtilRotate";
                case shaderTechnique.BULLE_INNE_ROTATE:
                    return "inneRotate";
                case shaderTechnique.BULLE_SUBTLE_TENTACULE:
                    return "subtileTentacle";
                case shaderTechnique.BULLE_INNE_TENTACULE:
                    return "inneTentacle";
                case shaderTechnique.HITZONE_POUSSE:
                    return "pousse";
                case shaderTechnique.HITZONE_TENTACULE_POUSSE:
                    return "tentacle_pousse";
            }
            // Any technique not listed here falls back to this fixed name.
            return "myTechniqueName";
        }
        public void ClassicDraw(RenderManager renderManager)
        {
            if (this.m_visible)
            {
                renderManager.ShaderManager.SwitchShader(getShaderName(), getTechniqueName());
                renderManager.ShaderManager.applyTransition = applyTransition;
                Texture2D t = po.GetDrawingTexture(LevelLoader.Game.GameContext.vision);
                // With wrapping, the texture repeats to fill the primitive: a 128-wide primitive
                // with a 64-wide texture gives an X ratio of 2.
                if (po.wrapTexture)
                {
                    Vector2 textureSize = new Vector2(t.Width, t.Height);
                    renderManager.TexQuadRenderer.m_wrapRatio = new Vector2(po.primitive.Width, po.primitive.Height) / textureSize;
                }
                else
                {
                    renderManager.TexQuadRenderer.m_wrapRatio = Vector2.One;
                }
                renderManager.SetDeviceTexture(t);
                // The quad is 2 pixels larger and shifted by -1, so it extends one pixel past the
                // primitive on every side.
                renderManager.TexQuadRenderer.Width = po.primitive.Width+2;
                renderManager.TexQuadRenderer.Height = po.primitive.Height+2;
                Vector2 worldScale = new Vector2(1f);
                if (po.m_direction == Direction.LEFT)
                {
                    worldScale.X = -1f;
                }
                if (po.m_State == PlayerStates.ROPE)
                {
                    // The rope state flips the sprite vertically; facing left flips it
                    // horizontally.
                    worldScale.Y = -1f;
                }
                renderManager.TexQuadRenderer.worldScaleVector = worldScale;
                renderManager.TexQuadRenderer.m_RotateCenter = this.m_rotateCenter;
                renderManager.TexQuadRenderer.rotation = this.angle;
                renderManager.TexQuadRenderer.m_color = po.teinte;
                renderManager.TexQuadRenderer.Position = new Vector3(gameposition.X-1f, gameposition.Y-1f, 0); 
                renderManager.ShaderManager.setCurrentShaderParams();
                renderManager.DrawTechnique(getTechniqueName());
            }
            if (renderManager.BoiteDeCol)
            {
                drawPrimitive(renderManager);
            }
            // Reset after drawing so the shared quad renderer does not carry this object's wrap
            // ratio into the next draw.
            renderManager.TexQuadRenderer.m_wrapRatio = Vector2.One;
        }
        #endregion
        #region management

        public PlayerStates GetState()
        {
            return po.m_State;
        }
        /// <summary>
        /// change player state
        /// </summary>
        /// <param name="state"></param>
        public void setState(PlayerStates state)
        {
            po.m_State = state;
        }
        public Vector3 Position {
            get
            {
                // Maps the 2D center into 3D with Y = 0 and the screen Y on Z; the sound code uses
                // this mapping.
                return new Vector3(GetCenterPosition().X, 0.0f, GetCenterPosition().Y);
            }
            set { throw new NotImplementedException(); }
        }

        #endregion
        #region contactlistener
        public virtual void canSwitch(Contact c, bool b)
        {
            // Forwards the switch flag only when this solver restitutes against BPM and either
            // contact body belongs to the player.
            if ((cSolver.m_Restitution & COLLID_WITH.BPM) != 0)
            {
                if ((c._fixtureA._body._userData is playerContactSolver) || (c._fixtureB._body._userData is playerContactSolver))
                {
                    this.LevelLoader.getPlayer().m_CanSwitch = b;
                }
            }
        }
        public virtual bool isColliding(Contact c)
        {
            return true;
        }
        public void runScript()
        {
            if (!string.IsNullOrEmpty(po.scriptId))
            {
                // Each line of scriptId is one call: the first space-separated word names the
                // script, and the full word array is passed as arguments. An unknown script name
                // stops the loop, so later lines do not run.
                string[] lines = po.scriptId.Split(new char[] { '\n' });
                foreach (string line in lines)
                {
                    string[] args = line.Split(new char[] { ' ' });
                    DrateLin.Engine.Script.ScriptInstance script = LevelLoader.getScript(args[0]);
                    if (script == null)
                        return;
                    script.m_parent = this;
                    ScriptManager.RunOnly(script, args);
                }
            }
        }
        // Called when two fixtures begin to touch.
        void IContactListener.BeginContact(Contact contact)
        {
            // Any begin-contact callback counts as a landing.
            resetJump();
        }


        // Called when two fixtures cease to touch.
        void IContactListener.EndContact(Contact contact)
        {
            throw new NotImplementedException();
        }

        // This is called after a contact is updated. This allows you to inspect a
        // contact before it goes to the solver. If you are careful, you can modify the
        // contact manifold (e.g. disable contact).
        // A copy of the old manifold is provided so that you can detect changes.
        // Note: this is called only for awake bodies.
        // Note: this is called even when the number of contact points is zero.
        // Note: this is not called for sensors.
        // Note: if you set the number of contact points to zero, you will not
        // get an EndContact callback. However, you may get a BeginContact callback
        // the next step.
        void IContactListener.PreSolve(Contact contact, ref Manifold oldManifold)
        {
            
            throw new NotImplementedException();
        }

        // This lets you inspect a contact after the solver is finished. This is useful
        // for inspecting impulses.
        // Note: the contact manifold does not include time of impact impulses, which can be
        // arbitrarily large if the sub-step is small. Hence the impulse is provided explicitly
        // in a separate data structure.
        // Note: this is only called for contacts that are touching, solid, and awake.
        void IContactListener.PostSolve(Contact contact, ref ContactImpulse impulse)
        {
            // Every post-solve callback also counts as a landing.
            resetJump();

        }
        #endregion

        public int CompareTo(GameObject otherobj)
        {
            // Sorts by sublayer first, then by load ID. The name is compared only when the load
            // IDs are equal.
            int sublayerdecision = po.m_subLayer.CompareTo(otherobj.po.m_subLayer);
            if (sublayerdecision != 0)
                return sublayerdecision;
            else
            {
                int sizedecision = m_uniqueGameID.CompareTo(otherobj.m_uniqueGameID);
                if (sizedecision != 0)
                {
                    return sizedecision;
                }
                else
                    return string.Compare(po.name, otherobj.po.name);
            }
        }


        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The Scaleform animation is disposed only on explicit disposal. The render target
                // and the solver link are released on either path.
                if (m_apm != null)
                {
                    Console.WriteLine(this.po.name);
                    m_apm.Dispose();
                }
            }

            if (m_myTarget != null)
                m_myTarget.Dispose();
            if (cSolver != null)
                cSolver.m_owner = null;
        }

        public void Dispose()
        {
             Dispose(true);
             GC.SuppressFinalize(this);
        }



        public void DrawToTexture(RenderManager rm)
        {
            // Lazily creates a render target the size of the animation and renders into it. The
            // texture replaces both of po's sprites, so ClassicDraw shows the live animation.
            if (m_apm != null && this.m_renderToTexture)
            {
                if (m_myTarget == null)
                    m_myTarget = rm.createGFXRenderTarget(this.m_apm.Width, this.m_apm.Height);                    
                rm.DrawToTexture(m_myTarget, m_apm);
                po.sprite_subtile=po.sprite = m_myTarget.GetTexture();
            }
        }

        internal void prepareAnim(List<string> animList, bool immediat)
        {
            // Queued names are appended. With immediat set, the head of the queue is taken on the
            // next update without waiting for the last frame.
            this.preparAnim.InsertRange(this.preparAnim.Count, animList);
            this.forceChangeAnim = immediat;
        }

        internal virtual bool canCrushPlayer(GameObject other)
        {
            // Static objects never crush. Dynamic ones crush when their velocity points toward the
            // other object: at (0, 0) moving (0, 5) with the other at (0, 10), the dot product
            // with (0, -10) is -50, so the result is true.
            bool b1 = Vector2.Dot(speed, GetCenterPosition() - other.GetCenterPosition()) < 0f;
            return !this.po.m_canMove ? false  : b1;
        }

        /// <summary>
        /// called at reset
        /// </summary>
        /// <param name="textureManager"></param>
        public virtual void unload(TextureManager textureManager)
        {

        }
    }
}
