/*
 * Wraps an editor trigger and gives it a physics body. A constructor sets the editor data, then
 * intitialise builds a box body or intitialiseAsShape builds a polygon body; either way a
 * TriggerContactSolver is stored as the body's user data. onCollide marks the trigger as colliding
 * and records the object, update calls collideUpdate while that lasts, and effectOut clears it.
 * For unique triggers these calls also set m_Used and ToRemove, and IsToDelete reports ToRemove.
 */
using DrateLin.Actor;
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Trigger;

using Box2D.net;

namespace DrateLin.Trigger
{
    public class TriggerGeneric
    {
        /// <summary>
        /// Set once a unique trigger has been entered or left.
        /// </summary>
        public bool m_Used;

        /// <summary>
        /// The object that last entered; effectOut clears it.
        /// </summary>
        public GameObject m_CurrentGo;
        public bool Last_colliding { get; set; }
        public bool colliding { get; set; }

        /// The body.
        public Body m_body;

        /// The ToMapEditor trigger.
        public ToMapEditor.Selectable.Trigger.TriggerGeneric EditorTrigger { get; set; }
        public TriggerShape EditorTriggerShape { get; set; }

        /// The game.
        protected Game m_game;

        public TriggerGeneric(Texture2D sprite, Rectangle prim, Game g)
        {
            this.m_game = g;
            this.EditorTrigger = new ToMapEditor.Selectable.Trigger.TriggerGeneric(prim);
            this.EditorTrigger.m_sprite = sprite;
            this.EditorTrigger.primitive = prim;
            Last_colliding = false;
            colliding = false;
        }

        public TriggerGeneric(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
        {
            this.m_game = g;
            this.EditorTrigger = t;
        }

        public TriggerGeneric(TriggerShape t, Game g)
        {
            this.m_game = g;
            this.EditorTriggerShape = t;

            // The list is reversed before the Y flip and reversed back after tessellation, so its
            // order is unchanged. The flip itself stays applied, because the shape's vertices are
            // changed in place.
            t.vertex.Reverse();
            foreach (ToMapVertex v in t.vertex)
            {
                v.realpositionFloat *= new Vector2(1, -1);
            }
            t.computeTesselation();
            t.vertex.Reverse();

            // The box trigger built from the shape becomes EditorTrigger, so GetPrimitive and the
            // unique and remove flags read from it.
            this.EditorTrigger = t.CreateBoxTrigger();
        }
        
        /// Intitialises this instance of the trigger.
        public virtual void intitialise ()
        {
            BodyDef bd = new BodyDef();
            this.m_body = this.m_game.PhysicEngine.CreateBody(bd);

            PolygonShape box = new PolygonShape();

            // The center uses integer halving. A box at X 100, Y 40 with size 64 by 32 has its
            // center at (132, 56), and SetAsBox gets half-extents of 32 and 16, each divided by
            // BOX2D_SPEED_RATIO.
            Vector2 realPosition = new Vector2(this.GetPrimitive().X + this.GetPrimitive().Width / 2, this.GetPrimitive().Y + this.GetPrimitive().Height / 2);
            Vector2 box2dsize = new Vector2((float)this.GetPrimitive().Width / (2 * Constants.BOX2D_SPEED_RATIO), (float)this.GetPrimitive().Height / (2 * Constants.BOX2D_SPEED_RATIO));
            
            // The editor rotation is applied negated, about the body's origin.
            box.SetAsBox(box2dsize.X, box2dsize.Y, Vector2.Zero, -this.EditorTrigger.rotation);

            /* BOXE */
            Fixture boxF = this.m_body.CreateFixture(box, 0.0f);
            // Collision filter bits for the trigger; both body builders use the same values.
            boxF._filter.categoryBits = 16;
            boxF._filter.maskBits = 34;
            boxF._userData = new fixtureUserData();

            // The box is centered on the body's origin, so placing the body at the primitive's
            // center, in physics units, places the box there.
            this.m_body.Position = realPosition / Constants.BOX2D_SPEED_RATIO;

            // The solver carries the editor's collide-with setting and becomes the body's user
            // data.
            TriggerContactSolver trigCs = new TriggerContactSolver(this, m_game.GameContext);
            trigCs.m_collidWith = EditorTrigger.m_CollidWith;
            this.m_body._userData = trigCs;
        }

        /// Intitialises as shape.
        public virtual void intitialiseAsShape(TriggerShape t)
        {
            BodyDef bd = new BodyDef();
            this.m_body = this.m_game.PhysicEngine.CreateBody(bd);

            PolygonShape box = new PolygonShape();

            float height = t.getAABB().Height;
            Vector2 realPosition = new Vector2(t.realpositionFloat.X, -t.realpositionFloat.Y - height) / Constants.BOX2D_SPEED_RATIO;
            
            Vector2[] shape = new Vector2[t.vertex.Count];
            for (int i = 0; i < t.vertex.Count; i++)
            {
                // Vertices are taken in reverse order, Y-negated and scaled to physics units. They
                // are absolute positions, so the body stays at the origin.
                shape[i] =  ((ToMapVertex)t.vertex[t.vertex.Count - 1 - i]).realpositionFloat * new Vector2(1, -1) / Constants.BOX2D_SPEED_RATIO;
            }
            box.Set(shape, t.vertex.Count);
            /* BOXE */
            Fixture boxF = this.m_body.CreateFixture(box, 0.0f);
            boxF._filter.categoryBits = 16;
            boxF._filter.maskBits = 34;
            boxF._userData = new fixtureUserData();

            this.m_body.Position = Vector2.Zero;

            TriggerContactSolver trigCs = new TriggerContactSolver(this, m_game.GameContext);
            trigCs.m_collidWith = t.m_CollidWith;
            this.m_body._userData = trigCs;

            // EditorTriggerShape must already be set, as the shape constructor does.
            this.EditorTrigger.groupe = EditorTriggerShape.groupe;
            this.EditorTriggerShape.resetAABB();
        }

        /// Updates this instance.
        public virtual void update()
        {
            // collideUpdate runs on every update between onCollide and effectOut.
            if (colliding)
            {
                collideUpdate();
            }
        }

        public virtual void collideUpdate()
        {
        }

        public Rectangle GetPrimitive()
        {
            // The primitive is the editor trigger's game box.
            return this.EditorTrigger.GetGameBox();
        }

        public virtual Vector2 GetCenterPosition()
        {
            Rectangle prim = this.GetPrimitive();
            // Integer halving: a width of 65 gives an offset of 32.
            Vector2 v = new Vector2(prim.X + prim.Width / 2, prim.Y + prim.Height / 2);
            return v;
        }

        public virtual void setCenterPosition(Vector2 v)
        {
            Rectangle prim = this.GetPrimitive();
            // Moves only the physics body, converting to physics units. The editor box read by
            // GetPrimitive is not changed.
            this.m_body.Position = v / Constants.BOX2D_SPEED_RATIO;
        }

        /// Handle collision.
        public virtual void onCollide(DrateLin.Actor.GameObject po)
        {
            this.colliding = true;
            this.m_CurrentGo = po;


            // A unique trigger not yet marked for removal is flagged as used on entry.
            if (this.EditorTrigger.m_unique && !this.EditorTrigger.ToRemove)
            {
                this.m_Used = true;
            }
        }

        public virtual void effectOut(DrateLin.Actor.GameObject obj)
        {
            if (this.EditorTrigger.m_unique && !this.EditorTrigger.ToRemove)
            {
                // Leaving a unique trigger marks it for removal, which IsToDelete then reports.
                this.EditorTrigger.ToRemove = true;
                this.m_Used = true;
            }
            // Clearing colliding stops update from calling collideUpdate.
            this.colliding = false;
            this.m_CurrentGo = null;
        }

        public bool IsToDelete()
        {
            return this.EditorTrigger.ToRemove;
        }

        public void SetUnique(bool unique)
        {
            this.EditorTrigger.m_unique = unique;
        }
        public virtual void onDelete()
        {
        }
    }
}
