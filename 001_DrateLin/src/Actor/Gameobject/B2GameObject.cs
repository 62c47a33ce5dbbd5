/*
 * Wraps a level's Box2dObject description in a Box2D body that the game simulates, draws and
 * sounds. The constructor records whether the object acts as a moving platform. intialise then
 * builds the fixture filter bits, mass, damping, contact solver and the first per-fixture texture
 * record from the editor data, and ResetParams reapplies the material values. Each frame, update
 * reads the body angle and drives the friction sound, while the collision callbacks either break
 * the object, hit the player or land them on top. The textureList dictionary, keyed by fixture,
 * decides which fixtures block the player and how each fixture is drawn.
 */
using Fmod.net;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using DrateLin.Engine.Physic;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.Script;
using DrateLin.Engine.Shader;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using ToMapEditor;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Box2D.net;


using Microsoft.Xna.Framework.Graphics;
using ScaleformNet;


namespace DrateLin.Actor.Gameobject
{
    /// <summary>
    /// Game object whose position and angle come from a Box2D body built from a Box2dObject.
    /// </summary>
    class B2GameObject : GameObject
    {
        /// <summary>
        /// Speed as it was at the end of the previous update.
        /// </summary>
        public Vector2 oldSpeed;
        /// <summary>
        /// Handle of the looping friction sound; non-null only between the start and stop
        /// transitions in updateSound.
        /// </summary>
        public Event m_frictionSound;
        public ScriptInstance m_script;

        /// <summary>
        /// Sprite data per fixture of the body. Draw and GetFixtureSprite index it directly, so
        /// every fixture on the body needs an entry before it is drawn, including fixtures created
        /// through addShape.
        /// </summary>
        public Dictionary<Fixture, SoonObj> textureList;

        /// <summary>
        /// Taken from OldPhysicVersion on the source object; onTopCollid uses it to put an idle
        /// player into the moving-platform state.
        /// </summary>
        public bool isMovingPlateform = false;



        public B2GameObject(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            textureList = new Dictionary<Fixture, SoonObj>();
            if (po is Box2dObject)
            {
                isMovingPlateform = (po as Box2dObject).OldPhysicVersion;
            }
        }
        /// <summary>
        /// Box2D filter bits for the first fixture and for every fixture from addShape. Two
        /// fixtures collide only when each one's category bit is set in the other's mask, and 59
        /// contains the bit 32, so two of these objects collide with each other.
        /// </summary>
        public ushort categorie = 32;
        public ushort mask = 59;
        public override void intialise()
        {
            // Breakable objects are frozen and get a fixed friction before the base setup runs.
            if ((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BREAKABLE)
            {
                po.m_canMove = false;
                (po as Box2dObject).Friction = 0.2f;
            }
            // m_fixture and m_body are used right after this call, so it has to come first.
            base.intialise();
            m_fixture._filter.categoryBits = categorie;
            m_fixture._filter.maskBits = mask;




            this.m_listShape = new List<BodyShape>();


            // Primitive coordinates give the top edge, so the centre is X plus half the width and
            // Y minus half the height; a 40x20 primitive at (100, 200) gets the centre (120, 190).
            setCenterPosition(new Vector2((float)(po.primitive.X + po.primitive.Width / 2), (float)(po.primitive.Y - po.primitive.Height / 2)));
            m_body.ResetMassData();
            m_fixture.SetDensity(((PhysicObject)(Box2dObject)po).m_oWeight);
            m_fixture.SetFriction((po as Box2dObject).Friction);
            m_fixture.SetRestitution((po as Box2dObject).Restitution);
            m_body.SetAngularDamping((po as Box2dObject).angularDampling);
            m_body.SetLinearDamping((po as Box2dObject).LinearDampling);
            m_body.SetFixedRotation((po as Box2dObject).FixRotation);

            m_contactEnable = true;

            m_noFlip = true;


            this.m_rotateCenter = new Vector2(po.GetBox().Width / 2, po.GetBox().Height / 2);

            // Moves the centre of mass to the body origin and multiplies the mass and inertia
            // Box2D reports by m_oWeight; with a weight of 3, a mass of 2 becomes 6.
            MassData md;
            m_body.GetMassData(out md);
            md.center = Vector2.Zero;
            md.mass = md.mass * ((PhysicObject)(Box2dObject)po).m_oWeight;
            md.I = md.I * ((PhysicObject)(Box2dObject)po).m_oWeight;
            m_body.SetMassData(ref md);
            // Keeps the scaled inertia so it stays available after the mass data is set.
            LocalI = md.I;
            // With sleeping off, Box2D keeps simulating the body even when it is at rest.
            m_body.AllowSleeping(false);
            // The solver becomes the body's user data; canSwitch identifies the player's body the
            // same way, through its playerContactSolver.
            cSolver = new B2GameObjectContactSolver(this, LevelLoader.GameContext);
            if ((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BOUNCING)
            {
                cSolver.m_Restitution = COLLID_WITH.PLAYER;
            }
            cSolver.m_Restitution = (po as Box2dObject).Restitution_Type;
            cSolver.m_collidWith = (po as Box2dObject).Collision_Type;
            m_body.SetUserData(cSolver);


            // The fixture flag is true unless the object is render-only.
            m_fixture._userData = new fixtureUserData(!(po as Box2dObject).onlyRender);

            // Record for the first fixture: day and night sprites, tint, size and the rotation
            // with its sign flipped, matching the body rotation set below.
            SoonObj so = new SoonObj();
            so.m_spriteName = po.filename;
            so.m_sprite = po.sprite;
            so.m_sprite_subtilName = po.nightFilename;
            so.m_sprite_subtil = po.sprite_subtile;
            so.teinte = po.teinte;
            so.size = new Vector2(po.primitive.Width, po.primitive.Height);
            so.m_rotation = -((Box2dObject)po).rotation;

            textureList.Add(m_fixture, so);
            m_body.Rotation = -((Box2dObject)po).rotation;

            ResetParams();

            if (!String.IsNullOrEmpty((po as Box2dObject).Emitter))
            {
                this.playSound("Structures", ((Box2dObject)po).Emitter);
            }
            // SetGfxParams multiplies animationCenter by this size, so it must follow the sprite's
            // dimensions. po.sprite must be loaded here.
            po.SpriteSize = new Vector2(po.sprite.Width, po.sprite.Height);

            if (m_apm != null && !string.IsNullOrEmpty(po.animationName))
            {
                m_apm.SetAnimation(po.animationName, true);

                m_apm.SetAnimation("classic_static", true);
            }
        }

        /// <summary>
        /// Reapplies density, friction, restitution and damping once per fixture on the body. For
        /// breakables the weight drops to 0, which makes the density 0.
        /// </summary>
        public void ResetParams()
        {
            for (Fixture l = m_body.GetFixtureList(); l != null; l = l.GetNext())
            {
                if ((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BREAKABLE)
                {
                    po.m_canMove = false;
                    po.m_oWeight = 0;
                }
                m_fixture.SetDensity(((PhysicObject)(Box2dObject)po).m_oWeight);
                m_fixture.SetFriction((po as Box2dObject).Friction);
                m_fixture.SetRestitution((po as Box2dObject).Restitution);
                m_body.SetAngularDamping((po as Box2dObject).angularDampling);
                m_body.SetLinearDamping((po as Box2dObject).LinearDampling);

            }

        }

        /// <summary>
        /// Releases the day and night sprite names of every entry in textureList.
        /// </summary>
        public override void unload(TextureManager textureManager)
        {
            foreach (SoonObj so in textureList.Values)
            {
                textureManager.Unload(so.m_spriteName);
                textureManager.Unload(so.m_sprite_subtilName);
            }
        }

        public void setMassData()
        {
            MassData data;
            m_body.GetMassData(out data);
        }
        /// <summary>
        /// Adds a polygon with the object's weight as density and the same filter bits, but no
        /// textureList entry; the caller has to add one.
        /// </summary>
        public Box2D.net.Fixture addShape(Box2D.net.PolygonShape fix)
        {
            Box2D.net.Fixture f = m_body.CreateFixture(fix, ((PhysicObject)(Box2dObject)po).m_oWeight);

            f._filter.categoryBits = categorie;
            f._filter.maskBits = mask;
            return f;
        }

        public override void resetJump()
        {
            // The sound plays before the base handling of the landing.
            playImpactSound();

            base.resetJump();
        }
        public override void WallCollid()
        {
            playImpactSound();
            
            base.WallCollid();
        }
        void playImpactSound()
        {
            // Objects without an impact sound stay silent.
            if (string.IsNullOrEmpty((po as Box2dObject).impactSound))
                return;
            // Picks the sample by the length of speed: (3, 0) has length 3 and plays "_big", (0.5,
            // 0) plays "_small", and a length of 0.2 or less plays nothing.
            if (speed.Length() > 2)
                AudioEngine.PlayFx("Structures", (po as Box2dObject).impactSound+"_big", false);
            else
                if (speed.Length() > 0.2)
                    AudioEngine.PlayFx("Structures", (po as Box2dObject).impactSound + "_small", false);
        }
        public override void OnCollide(GameObject obj)
        {
            // Players in the crash-screen state are ignored by every rule below.
            if (obj.po.m_State == PlayerStates.STATE_IN_CARSHCREEN)
                return;
            
            // A breakable is destroyed only by a sliding player who is not a Lyft. The explosion
            // is placed at the centre relative to gameposition, and the object is flagged for
            // removal.
            if ((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BREAKABLE && obj is Player && obj.po.m_State == PlayerStates.STATE_SLIDING && !(obj is Lyft))
            {
                base.OnCollide(obj);

                po.ToRemove = true;
                Vector2 posexpl = GetCenterPosition() - gameposition;
                ParticleManager.PlayParticle("breakable_explosion", posexpl, this);
                AudioEngine.PlayFx("Environnement", "Breakable", false);
            }
            // Falls through from the breaking branch: unless the object is bouncing, the other
            // object still gets WallCollid.
            if ((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BOUNCING && obj is Player)
            {
                // A bouncing object hurts a player who is vulnerable, or any player when rebound
                // is disabled, but never one in noob mode.
                if ((obj.m_vulnerable||!po.m_enableYwokRebound) && !((Player)obj).m_NoobMode)
                {
                    (obj as Player).onHit();
                }
            }
            else
                obj.WallCollid();
        }

        public override void onTopCollid(GameObject obj)
        {
            // Landing on top: a bouncing object applies the same hit rule as OnCollide, while any
            // other object gives an upward wall normal and resets the jump.
            if (obj.po.m_State == PlayerStates.STATE_IN_CARSHCREEN)
                return;
            if ((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BOUNCING && obj is Player)
            {
                if ((obj.m_vulnerable||!po.m_enableYwokRebound) && !((Player)obj).m_NoobMode)
                {
                    (obj as Player).onHit();
                }
            }
            else
            {
                obj.m_WallNormal = Vector2.UnitY;
                obj.resetJump();
             
                // Only a player in STATE_BEFORE_IDLE moves into the moving-platform state, and
                // only on a moving platform.
                if (obj.GetState() == PlayerStates.STATE_BEFORE_IDLE && isMovingPlateform)
                {
                    obj.setState(PlayerStates.STATE_ON_MOVING_PLATEFORM);
                }
            }
        }
        public override void LeaveContact(GameObject obj)
        {
            // Leaving contact stops the attached script before the base handling runs.
            if (m_script != null)
            {
                m_script.m_script.Stop();
            }

            base.LeaveContact(obj);

        }
        /// <summary>
        /// Inertia after the weight scaling in intialise.
        /// </summary>
        public float LocalI;
        /// <summary>
        /// Last nonzero value of angle, captured at the start of update.
        /// </summary>
        public float oldangle;
        /// <summary>
        /// angle mirrors the negated body angle but never shows 0: if it was 0.3 and the body angle
        /// is now exactly 0, angle stays 0.3. It is read again after base.update so it matches the
        /// body as it is after the base step.
        /// </summary>
        public override void update(GameTime dt)
        {
            if (angle != 0)
            {
                oldangle = angle;
            }
            angle = -m_body.GetAngle();
            base.update(dt);
            angle = -m_body.GetAngle();
            if (angle == 0)
            {
                angle = oldangle;
            }
            // Breakables get no friction sound.
            if (!((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BREAKABLE))
            {
                updateSound(dt);
            }
            oldSpeed = speed;
        }

        protected override void SetGfxParams(RenderManager renderManager)
        {

            // The zoom sets the scale, and a negative X mirrors the animation for objects facing
            // left.
            var scale = Vector2.One * renderManager.Camera.m_ResolutionZoom;
            if (po.m_direction == Direction.LEFT)
                scale.X *= -1; //adapt scale to the direction
            var position = GetCenterPosition();
            var halfScreenSize = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2;
            position += (Vector2)po.animationCenter * po.SpriteSize;
            // World Y points up and screen Y points down, so the camera's Y is negated, and the
            // half-screen offset puts the camera at the screen centre. With a position of (500,
            // 300), camera (400, -200), zoom 1 and half screen (640, 360), the result is (740,
            // 460).
            var pos = (position - renderManager.Camera.Position * new Vector2(1, -1)) * renderManager.Camera.m_ResolutionZoom + halfScreenSize;
            m_apm.SetRotation(-angle);
            m_apm.SetScale(scale.X, scale.Y);
            m_apm.SetPosition(pos.X, pos.Y);
        }

        /// <summary>
        /// The method only sets m_isWalking to true; sound starts on the rising edge of m_isWalking
        /// against m_wasWalking and stops on the falling edge. m_wasWalking is not updated here.
        /// </summary>
        public void updateSound(GameTime dt)
        {
            if (System.Math.Abs(speed.X) > 0.1 && this.isOnGround())
            {
                m_isWalking = true;
            }
            if (m_isWalking && !m_wasWalking)
            {
                if (m_frictionSound == null)
                {
                    m_frictionSound = AudioEngine.PlayFx("Structures", (po as Box2dObject).frictionSound, false);
                }
            }
            if (m_wasWalking && !m_isWalking)
            {
                if (m_frictionSound != null)
                {
                    AudioEngine.StopFx(m_frictionSound);
                    m_frictionSound = null;
                }
            }

        }
        /// <summary>
        /// Union of the bounding boxes of all fixtures, where the first box seeds the result. A
        /// body with no fixtures returns a default AABB.
        /// </summary>
        public AABB getBodYAABB()
        {
            AABB agg = new AABB();
            int i = 0;
            for (Fixture f = m_body.GetFixtureList(); f != null; f = f.GetNext())
            {
                AABB b;
                f.GetAABB(out b);
                if (i == 0)
                {
                    agg = b;
                }
                Vector2 lower = new Vector2(System.Math.Min(b.lowerBound.X, agg.lowerBound.X), System.Math.Min(b.lowerBound.Y, agg.lowerBound.Y));
                Vector2 upper = new Vector2(System.Math.Max(b.upperBound.X, agg.upperBound.X), System.Math.Max(b.upperBound.Y, agg.upperBound.Y));
                agg.lowerBound = lower;
                agg.upperBound = upper;
                i++;
            }
            return agg;
        }
        public override void canSwitch(Contact c, bool b)
        {
            // Only contacts involving the player's body can change m_CanSwitch.
            if (!(c._fixtureA._body._userData is playerContactSolver) && !(c._fixtureB._body._userData is playerContactSolver))
                return;

            Fixture fix = c._fixtureA;
            // Each side of the contact is checked on its own. A fixture of this object that is
            // sprite-less, or that belongs to an object which is not render-only, passes b to the
            // player; if both sides match, it is set twice with the same value.
            if (textureList.ContainsKey(fix))
            {
                if (textureList[fix].m_sprite == null)
                {

                    LevelLoader.getPlayer().m_CanSwitch = b;
                }
                else
                {
                    if ((po as Box2dObject).onlyRender == false)
                    {
                        LevelLoader.getPlayer().m_CanSwitch = b;
                    }
                }
            }
            fix = c._fixtureB;
            if (textureList.ContainsKey(fix))
            {
                if (textureList[fix].m_sprite == null)
                {

                    LevelLoader.getPlayer().m_CanSwitch = b;
                }
                else
                {
                    if ((po as Box2dObject).onlyRender == false)
                    {
                        LevelLoader.getPlayer().m_CanSwitch = b;
                    }
                }
            }

        }
        /// <summary>
        /// True for a known fixture that has no sprite, or for any known fixture when the object is
        /// not render-only. Fixtures missing from textureList return false.
        /// </summary>
        public bool canFixtureCollideWithPlayer(Fixture f)
        {
            if (textureList.ContainsKey(f))
            {
                if (textureList[f].m_sprite == null)
                {
                    return true;
                }
                else
                {
                    if ((po as Box2dObject).onlyRender == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// An object with a single fixture always collides. Otherwise only contacts touching a
        /// sprite-less fixture count; unlike canFixtureCollideWithPlayer, onlyRender is not
        /// consulted.
        /// </summary>
        public override bool isColliding(Contact c)
        {
            Fixture fix = c._fixtureA;

            if (textureList.Count == 1)
                return true;
            if (textureList.ContainsKey(fix))
            {
                if (textureList[fix].m_sprite == null)
                {
                    return true;
                }
            }
            fix = c._fixtureB;
            if (textureList.ContainsKey(fix))
            {
                if (textureList[fix].m_sprite == null)
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool canCrushPlayer(GameObject other)
        {
            // Floors never crush the player; other types defer to the base rule.
            return ((Box2dObject)po).m_type != BODY_STRUCTURE_TYPE.FLOOR && base.canCrushPlayer(other);
        }
        /// <summary>
        /// When above 1, the object is always treated as in view.
        /// </summary>
        public int m_nbTextureValid = 1;

        public override bool IsInFrustrum(RenderManager renderManager)
        {
            if (m_nbTextureValid > 1)
                return true;
            // An object without an animation is culled when its box misses the scaled viewport;
            // otherwise the base test decides.
            if (!renderManager.Camera.ScaledViewport.Intersects(GetAabbBox())&&m_apm==null)
                return false;    
            return base.IsInFrustrum(renderManager);
        }

        public List<ToMapEditor.Selectable.Physicobject.BodyShape> m_listShape;
        public override void Draw(RenderManager renderManager)
        {
            
            Draw(renderManager, (po as Box2dObject).onlyRender);

        }

        /// <summary>
        /// Hidden objects draw nothing. Animated objects draw through gfxDraw only, and all other
        /// objects draw each fixture in turn.
        /// </summary>
        public void Draw(RenderManager rm, bool onlyRenderSprite)
        {

            if (!m_visible)
                return;


            var effect = rm.TexQuadRenderer;
            if (m_apm != null)
            {
                gfxDraw(rm);
                return;
            }

            for (Fixture l = m_body.GetFixtureList(); l != null; l = l.GetNext())
            {

                // Sprite-less fixtures are invisible colliders; they appear only as outlines when
                // one of the debug flags is on.
                if (textureList[l].m_sprite == null)
                {
                    if (rm.ShowPlateforme ||
                        rm.ShowCollisions ||
                        rm.BoiteDeCol)
                    {
                        rm.ShaderManager.SwitchShader("sprite", "normal");
                        effect.rotation = 0;
                        DrawBoiteCol(rm, l);
                        rm.InitializeDraw();

                    }
                    continue;
                }
                else
                {
                    // Debug view: a quad of the primitive texture covering the whole primitive,
                    // rotated about its centre.
                    if (rm.BoiteDeCol)
                    {
                        rm.ShaderManager.SwitchShader("sprite", "normal");
                        var texture = po.m_primitiveTexture;
                        rm.SetDeviceTexture(texture);
                        effect.Width = GetPrimitive().Width;
                        effect.Height = GetPrimitive().Height;
                        var boxScaleVector = new Vector2(1);
                        effect.rotation = -angle;
                        Vector2 dims2 = new Vector2(GetPrimitive().Width, GetPrimitive().Height);
                        effect.m_RotateCenter = (boxScaleVector * dims2 / 2);
                        effect.Position = new Vector3(GetPrimitive().X, GetPrimitive().Y, 0);
                        rm.DrawQuad(false);
                        rm.InitializeDraw();
                    }
                    // Collision view hides the sprites.
                    if (rm.ShowCollisions)
                    {
                        continue;
                    }
                    // For a box polygon, vertices 0 and 2 are opposite corners, so their
                    // difference gives the fixture's size in pixels; if the ratio were 100,
                    // corners (-1, -0.5) and (1, 0.5) would give 200x100.
                    Vector2 oldfixdim = (l.GetShape().GetVertex(2) - l.GetShape().GetVertex(0)) * Constants.BOX2D_SPEED_RATIO;
                    oldfixdim.X = System.Math.Abs(oldfixdim.X);
                    oldfixdim.Y = System.Math.Abs(oldfixdim.Y);
                    Vector2 centerFixl = (l.GetShape().GetVertex(2) + l.GetShape().GetVertex(0)) / 2;
                    Vector2 centerbody = m_body.GetPosition();
                    Vector2 fixedShapeCenter = new Vector2(
                                System.Math.Abs(l.GetShape().GetVertex(2).X - l.GetShape().GetVertex(0).X), System.Math.Abs(l.GetShape().GetVertex(2).Y - l.GetShape().GetVertex(0).Y)) / 2;
                    // Top-left of the fixture's quad: the body position minus the fixture's
                    // half-size plus the fixture's local centre, converted to pixels. A body at
                    // (5, 3) with a centred 2x1 fixture gives (4, 2.5) before scaling.
                    Vector2 truePos = (centerbody - fixedShapeCenter + centerFixl +
                    +0 * (l.GetShape().GetVertex(0))) * Constants.BOX2D_SPEED_RATIO;
                    Texture2D tex = GetFixtureSprite(l);
                    rm.SetDeviceTexture(tex);
                    effect.Width = (int)oldfixdim.X;
                    effect.Height = (int)oldfixdim.Y;
                    var worldScaleVector = new Vector2(1);
                    if (po.m_direction == Direction.LEFT)
                        worldScaleVector.X = -1;
                    if (po.m_State == PlayerStates.STATE_FLOATING)
                        worldScaleVector.Y = -1;
                    effect.worldScaleVector = worldScaleVector;
                    // The rotation centre is the offset from the fixture's centre to the quad's
                    // corner, mirrored along with the world scale so flipped sprites turn about
                    // the same point.
                    Vector2 dimCrew = ( fixedShapeCenter-centerFixl)*Constants.BOX2D_SPEED_RATIO;
                    effect.m_RotateCenter = dimCrew*worldScaleVector;
                    Color v = textureList[l].teinte;
                    effect.m_color = v;
                    // The sprite turns by oldangle, the angle captured at the start of the last
                    // update.
                    effect.rotation = -oldangle;
                    if (po.wrapTexture)
                    {
                        // A wrapped texture repeats to fill the fixture: a 200-pixel-wide fixture
                        // with a 50-pixel texture gives an X ratio of 4.
                        effect.m_wrapRatio = new Vector2(oldfixdim.X / tex.Width, +oldfixdim.Y / tex.Height);
                    }
                    else
                    {
                        effect.m_wrapRatio = Vector2.One;
                    }
                    rm.ShaderManager.SwitchShader(getShaderName(), getTechniqueName());
                    // The position is truncated to whole pixels.
                    effect.Position = new Vector3((float)((int)truePos.X), (float)((int)(truePos.Y) - 0), 0);
                    setShaderParams(rm);
                    rm.DrawTechnique(getTechniqueName());
                }


            }
        }
        /// <summary>
        /// Hook that subclasses can override to set their own shader parameters before the draw.
        /// </summary>
        protected virtual void setShaderParams(RenderManager rm)
        {
            rm.ShaderManager.applyTransition = true;
            rm.ShaderManager.setCurrentShaderParams();

        }
        public Texture2D GetFixtureSprite(Fixture f)
        {
            // In the Blue vision layer the night sprite is used when there is one; otherwise the
            // day sprite.
            if (LevelLoader.GameContext.vision == Vision_Layer.Blue)
            {
                if (textureList[f].m_sprite_subtil != null)
                    return textureList[f].m_sprite_subtil;
            }
            return textureList[f].m_sprite;
        }

        public void DrawBoiteCol(RenderManager rm, Fixture l)
        {
            BodyShape shape = new BodyShape();
            shape.vertex.Clear();

            // Circles have no vertex list to outline, so they are skipped.
            if (l.GetShape().ShapeType == ShapeType.Circle)
                return;
            // Vertices are read in reverse, scaled by 100 with Y negated into the editor's space,
            // then moved by the body position below.
            for (int i = l.GetShape().GetVertexCount() - 1; i > -1; i--)
            {
                ToMapVertex tmv = new ToMapVertex(true);
                tmv.realpositionFloat = l.GetShape().GetVertex(i) * 100f * new Vector2(1, -1);
                shape.vertex.Add(tmv);
            }

            foreach (ToMapVertex tmv in shape.vertex)
            {
                AABB box;
                m_body._fixtureList.GetAABB(out box);
                float boxheight = box.upperBound.Y - box.lowerBound.Y;
                tmv.realpositionFloat += ((m_body.GetPosition()) * 100f) * new Vector2(1, -1)
                        + new Vector2(0, boxheight*0);
            }
            Vector2 centerp = m_body.GetPosition();

            // The outline turns about the body centre in the same space, and the vertex order is
            // restored before tessellation.
            shape.applyRotation(-m_body.GetAngle(), centerp*100f*new Vector2(1,-1));
            shape.vertex.Reverse();
            shape.computeTesselation();

            // Grey and half transparent by default, red for bouncing objects.
            Color color = new Color(130, 130, 130, 128);
            if ((po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.BOUNCING)
            {
                color = Color.Red;

            }

            // Objects on a vision layer other than Black and the current one are drawn faded.
            if (this.po.m_vision_layer != Vision_Layer.Black && this.po.m_vision_layer != LevelLoader.GameContext.vision)
                color = new Color((float)color.R, (float)color.G, (float)color.B, 0.2f);
        
            rm.DrawShape(shape, null, color);
        }


    }


}
