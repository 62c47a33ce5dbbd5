/*
 * Places a hidden, non-colliding object at the start of a Draft, facing along its first segment,
 * with an inactive physics body and a particle effect attached. The effect plays while the physic
 * object's state is HitDraft. Update kills it once that state changes, and exitDraft kills it and
 * flags the object for removal.
 */
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using DrateLin.Controller;
using DrateLin.Engine.ToMapParticule;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Gameobject
{
    class DraftTakers : GameObject
    {
        public Draft m_parent;

        ParticleGameSystem m_draftSystem;

        public DraftTakers(Draft d, ParticleManager pm, PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            m_parent = d;
            ParticleManager = pm;

            m_visible = false;
            // The heading is the direction from Catmull node 0 to node 1, so the object faces
            // along the draft's first segment.
            angle = FlynTools.getAngleFromVector(d.m_Catmulnode[1].getCenterPosition() - d.m_Catmulnode[0].getCenterPosition());

        }

        public override void intialise()
        {
            base.intialise();

            setCenterPosition(m_parent.m_draftEditor.NodeList[0].realpositionFloat);
            po.m_State = PlayerStates.HitDraft;
            cSolver.m_Restitution = COLLID_WITH.NONE;
            cSolver.m_collidWith = COLLID_WITH.NONE;

            // A zero offset attaches the effect at this object's own position.
            m_draftSystem = ParticleManager.PlayParticle("draft_particle", Vector2.Zero, this);

            m_body.SetActive(false);
        }

        public void exitDraft()
        {
            ParticleManager.forceKillParticle(m_draftSystem);
            po.ToRemove = true;
        }

        public override void update(GameTime dt)
        {
            if (po.m_State != PlayerStates.HitDraft)
            {
                ParticleManager.forceKillParticle(m_draftSystem);
            }

            base.update(dt);
        }

        public override void Draw(RenderManager renderManager)
        {
            m_visible = true;
            base.Draw(renderManager);
        }

        public override bool IsInFrustrum(RenderManager renderManager)
        {
            return false;
        }
    }
}
