/*
 * Turns physics contacts on a trigger body into trigger events. BeginContact checks four things in
 * order: the vision layer, the per-fixture collision flags, and both directions of the
 * type/collidWith masks. If all pass, it hands the game object of the other solver to the
 * trigger's onCollide. EndContact applies the same mask checks and calls effectOut. PreSolve
 * disables the physical response on every step. When the game context's vision has changed,
 * PreSolve also replays EndContact or BeginContact for contacts that are still touching. A vision
 * layer of NULL makes the trigger act on every layer.
 */
using Box2D.net;

using DrateLin.Actor;
using DrateLin.Trigger;
using DrateLin.Engine.Physic.ContactSolver;

namespace DrateLin.Engine.Physic.ContactSolver
{
    class TriggerContactSolver:contactSolver
    {
        public TriggerGeneric m_owner;

        public TriggerContactSolver(TriggerGeneric g, GameContext gc)
            : base(gc)
        {
            m_owner = g;
            // These two masks mark this body as a contact-event body that only accepts solvers
            // whose m_type includes DYNAMIC.
            m_type = ToMapEditor.Selectable.COLLID_WITH.CONTACT_EVT;
            m_collidWith = ToMapEditor.Selectable.COLLID_WITH.DYNAMIC;
            m_Restitution = default(ToMapEditor.Selectable.COLLID_WITH);
        }

        public override void BeginContact(Contact contact)
        {
            //si le vision layer ne va pas bdraquer la solving
            if(m_owner.EditorTrigger.m_visionLayer != m_gameContext.vision 
                && m_owner.EditorTrigger.m_visionLayer != ToMapEditor.Selectable.Vision_Layer.NULL)
                return;

            //si l'un des 2 fixtures ne gère pas la collision on renvoi direct
            if(!((fixtureUserData)contact._fixtureA._userData).m_EnableCollision
                || !((fixtureUserData)contact._fixtureB._userData).m_EnableCollision){
                return;
            }

            // Both bodies must carry a contactSolver as user data, because a direct cast throws
            // otherwise.
            contactSolver a = (contactSolver)(contact._fixtureA._body._userData);
            contactSolver b = (contactSolver)(contact._fixtureB._body._userData);

            // Both directions must overlap. For example, a DYNAMIC body whose m_collidWith lacks
            // CONTACT_EVT is ignored, even though this trigger accepts DYNAMIC.
            if ((a.m_collidWith & b.m_type) == 0 || (b.m_collidWith & a.m_type) == 0)
                return;
            base.BeginContact(contact);
            // If both sides are gameobjectContactSolver, the owner of b is the one kept.
            GameObject a_owner = null;
            if (a is gameobjectContactSolver)
            {
                a_owner = ((gameobjectContactSolver)a).m_owner;
            }
            if (b is gameobjectContactSolver)
            {
                a_owner = ((gameobjectContactSolver)b).m_owner;
            }


            // Contacts with solvers of other kinds pass the filters but fire nothing.
            if (a_owner != null)
            {
                m_owner.onCollide(a_owner);
            }
        }

        /// <summary>
        /// Fin du contact
        /// </summary>
        /// <param name="contact"></param>
        public override void EndContact(Contact contact)
        {
            //si le vision layer ne va pas annuler le EndContact
            if(m_owner.EditorTrigger.m_visionLayer != m_gameContext.vision
                && m_owner.EditorTrigger.m_visionLayer != ToMapEditor.Selectable.Vision_Layer.NULL)
            {
                // A trigger on another layer still ends its contact when the vision has just
                // changed, so objects leave it on a layer switch. Unlike BeginContact, the fixture
                // m_EnableCollision flags are not checked here.
                if(m_gameContext.OldVision == m_gameContext.vision) return;
            }

            contactSolver a = (contactSolver)(contact._fixtureA._body._userData);
            contactSolver b = (contactSolver)(contact._fixtureB._body._userData);
            GameObject a_owner = null;
            if ((a.m_collidWith & b.m_type) == 0 || (b.m_collidWith & a.m_type) == 0)
                return;
            if (a is gameobjectContactSolver)
            {
                a_owner = ((gameobjectContactSolver)a).m_owner;
            }
            if (b is gameobjectContactSolver)
            {
                a_owner = ((gameobjectContactSolver)b).m_owner;
            }
            
            if (a_owner != null)
            {
                m_owner.effectOut(a_owner);
            }
        }

        public override void PreSolve(Contact contact, ref Manifold oldManifold)
        {
            base.PreSolve(contact, ref oldManifold);
            // The contact is disabled on every step, so the trigger never pushes bodies while
            // Box2D keeps tracking whether they touch.
            contact.SetEnabled(false);
            //si le calque n'est pas "tous" et qu'il ne correspond pas à la vision actuelle on sort par ce que je le veux
            if (this.m_owner.EditorTrigger.m_visionLayer == ToMapEditor.Selectable.Vision_Layer.NULL)
                return;
            // Only triggers with a specific layer reach this point, since NULL returned above.
            // When the vision differs from OldVision, a trigger leaving its layer ends touching
            // contacts, and one on the new layer begins them.
            if (m_gameContext.OldVision != m_gameContext.vision)
            {
                if(m_owner.EditorTrigger.m_visionLayer != m_gameContext.vision
                    && m_owner.EditorTrigger.m_visionLayer != ToMapEditor.Selectable.Vision_Layer.NULL)
                {
                    if(contact.IsTouching())
                        EndContact(contact);
                }
                else {
                    if(contact.IsTouching())
                        BeginContact(contact);
                }
            }
            // BeginContact fires again on each step while the contact touches and
            // m_owner.colliding is false.
            if (contact.IsTouching() && !m_owner.colliding)
            {
                BeginContact(contact);
            }
        }

    }

    /// <summary>
    /// Per-fixture data read by BeginContact: if m_EnableCollision is false on either fixture, the
    /// trigger ignores the contact.
    /// </summary>
    class fixtureUserData
    {
        /// <summary>
        /// Flag pour savoir si le fixture gère les collision c'est surtout utilisé pour la collision speciale des equipement
        /// </summary>
        public bool m_EnableCollision;

        public fixtureUserData()
        {
            m_EnableCollision = true;
        }

        public fixtureUserData(bool enable)
        {
            m_EnableCollision = enable;
        }

    }
}
