/*
 * Handles Box2D contacts for a body owned by a GameObject and turns them into game events.
 * BeginContact filters by fixture collision flags, the owner's vision layer and both solvers'
 * COLLID_WITH masks, then calls onTopCollid or OnCollide on the owner depending on the contact
 * normal; EndContact reports LeaveContact. PreSolve runs checkSwitchView first, so a change of the
 * game's vision can raise Begin or End contact. It then disables contacts that are hidden,
 * switched off, lack mutual restitution or are blocked by the owner's freeze. For live touching
 * contacts it accumulates normals and ground flags on both objects.
 */
using System;
using Box2D.net;
using DrateLin.Actor;
using ToMapEditor;
using Selectable = ToMapEditor.Selectable;
using Microsoft.Xna.Framework;
using DrateLin.Actor.Players;

namespace DrateLin.Engine.Physic.ContactSolver
{
    public class gameobjectContactSolver : contactSolver
    {
        public GameObject m_owner;
        /// <summary>
        /// Set by checkSwitchView when it has already raised BeginContact during the current
        /// PreSolve call.
        /// </summary>
        private bool m_beganOnSwitch;
        public gameobjectContactSolver(GameObject g, GameContext gc)
            : base(gc)
        {
            // The base constructor stored gc, but it is replaced here by the owner's level loader
            // context, which every method below reads.
            m_gameContext = g.LevelLoader.GameContext;
            m_owner = g;
        }

        public override void BeginContact(Contact contact)
        {
            if (!m_owner.m_contactEnable) return;

            base.BeginContact(contact);

            // The casts assume every fixture carries a fixtureUserData; collision switched off on
            // either fixture suppresses the event.
            if (!((fixtureUserData)contact.GetFixtureA().GetUserData()).m_EnableCollision
                || !((fixtureUserData)contact.GetFixtureB().GetUserData()).m_EnableCollision)
            {
                return;
            }

            //l'objet est dans une map qu'on ne voit pas
            if (m_owner.po.m_vision_layer != m_gameContext.vision
                && m_owner.po.m_vision_layer != Selectable.Vision_Layer.None)
            {
                return;
            }

            // Each body's user data must be a contactSolver, or these casts throw.
            contactSolver A = ((contactSolver)contact.GetFixtureA().GetBody().GetUserData());
            contactSolver B = ((contactSolver)contact.GetFixtureB().GetBody().GetUserData());

            GameObject p1 = null;
            GameObject p2 = null;
            bool needInvert = true;

            if((A.m_collidWith & B.m_type) == 0)
            {
                return;
            }

            // Both directions must match: A must collide with B's type and B with A's. E.g. if
            // A.m_collidWith includes B.m_type but B.m_collidWith lacks A.m_type, no event is
            // raised.
            if ((A.m_collidWith & B.m_type) == 0 || (B.m_collidWith & A.m_type)== 0)
            {
                return;
            }

            // needInvert stays true when A is a player solver or not a game-object solver; when A
            // is some other game object, the normal is flipped below.
            if (A is gameobjectContactSolver)
            {
                p1 = ((gameobjectContactSolver)A).m_owner;

                // si c'est pas un player on doit pas inverser les contacts
                if (!(A is playerContactSolver))
                {
                    needInvert = false;
                }
            }
            if (B is gameobjectContactSolver)
            {
                p2 = ((gameobjectContactSolver)B).m_owner;
            }

            if (p1 != null && p2 != null)
            {
                // Box2D's world manifold normal points from fixture A to fixture B; the result is
                // written into the worldManifold shared on the game context.
                contact.GetWorldManifold(ref m_gameContext.worldManifold);
                Vector2 normal = m_gameContext.worldManifold._normal;

                GameObject main;
                GameObject other;

                // main is the object owned by this solver when it sits on A, otherwise B's object;
                // other is the one it touched.
                if (p1 == m_owner)
                {
                    main = p1;
                    other = p2;
                }
                else
                {
                    main = p2;
                    other = p1;
                }


                // A mostly vertical normal chooses between the top and side callbacks; e.g. (0.2,
                // 0.9) counts as vertical, and if A is a non-player object it is flipped to (-0.2,
                // -0.9), so Y is negative and OnCollide runs instead of onTopCollid.
                if (Math.Abs(normal.Y) > Math.Abs(normal.X))
                {
                    float mainHeight = main.GetCenterPosition().Y;
                    float otherHeight = other.GetCenterPosition().Y;


                    if (!needInvert) normal *= -Vector2.One;
                     
                    if (normal.Y>0)
                    {
                        // The other object's m_WallNormal is overwritten only when both solvers
                        // allow restitution against each other's type; the callback on main runs
                        // either way.
                        if ((A.m_Restitution & B.m_type) != 0
                            && (B.m_Restitution & A.m_type) != 0)
                        {
                            other.m_WallNormal = normal;
                        }


                        main.onTopCollid(other);
                    }
                    else
                    {
                        if ((A.m_Restitution & B.m_type) != 0
                            && (B.m_Restitution & A.m_type) != 0)
                        {
                            other.m_WallNormal = normal;
                        }

                        main.OnCollide(other);
                    }
                }
                else
                {
                    // Mostly horizontal normals, e.g. (0.9, 0.2), skip the top test and
                    // m_WallNormal and go straight to OnCollide.
                    if (!needInvert) normal *= -Vector2.One;
                    main.OnCollide(other);
                }
            }
        }

        /// <summary>
        /// Unlike BeginContact, this applies no enable, vision or mask filter, so LeaveContact is
        /// reported for any contact between two game objects, with the object on the other body as
        /// argument; PreSolve and checkSwitchView also call it on view changes.
        /// </summary>
        public override void EndContact(Contact contact)
        {
            contactSolver A = ((contactSolver)contact.GetFixtureA().GetBody().GetUserData());
            contactSolver B = ((contactSolver)contact.GetFixtureB().GetBody().GetUserData());

            GameObject p1 = null;
            GameObject p2 = null;

            if (A is gameobjectContactSolver)
            {
                p1 = ((gameobjectContactSolver)A).m_owner;
            }
            if (B is gameobjectContactSolver)
            {
                p2 = ((gameobjectContactSolver)B).m_owner;
            }

            if (p1 != null && p2 != null)
            {
                if (p1 == m_owner)
                {
                    m_owner.LeaveContact(p2);
                }
                else
                {
                    m_owner.LeaveContact(p1);
                }
            }
        }

        public override void PreSolve(Contact contact, ref Manifold oldManifold)
        {
            // A contact already disabled before this call gets no further processing, not even the
            // view-switch check.
            if (!contact.IsEnabled()) return;

            // Runs before the visibility test so that a view change can raise EndContact or
            // BeginContact for touching contacts first.
            checkSwitchView(contact);

            //l'object n'est pas dans le champ de vision de --> pas de contact
            if (m_owner.po.m_vision_layer != m_gameContext.vision
                && m_owner.po.m_vision_layer != Selectable.Vision_Layer.None)
            {
                // A hidden object that reacts to players tells its owner that switching is not
                // allowed while the contact is touching.
                if (contact.IsTouching() && (m_collidWith & Selectable.COLLID_WITH.PLAYER) != 0)
                {
                    m_owner.canSwitch(contact, false);
                }
                
                // On the step the vision changes, EndContact is raised here whether or not the
                // contact is touching.
                if (!(m_gameContext.OldVision == m_gameContext.vision))
                {
                    EndContact(contact);
                }

                // Disabling the contact lets the two bodies pass through each other this step
                // while the object sits on another vision layer.
                contact.SetEnabled(false);
                enableContact = false;
            }
            else
            {
                enableContact = true;
                contactSolver A = ((contactSolver)contact.GetFixtureA().GetBody().GetUserData());
                contactSolver B = ((contactSolver)contact.GetFixtureB().GetBody().GetUserData());

                if (!((fixtureUserData)contact.GetFixtureA().GetUserData()).m_EnableCollision
                    || !((fixtureUserData)contact.GetFixtureB().GetUserData()).m_EnableCollision)
                {
                    // When collision is switched off on a fixture, a dead player in a touching
                    // contact loses m_CanSwitch; the contact is disabled either way.
                    playerContactSolver pcs;
                    pcs = A as playerContactSolver;
                    if(pcs == null) pcs = B as playerContactSolver;

                    if (pcs != null)
                    {
                        if (pcs.m_owner.po.m_State == ToMapEditor.Selectable.Physicobject.PlayerStates.Dead)
                        {
                            if(contact.IsTouching()) 
                                ((Player)pcs.m_owner).m_CanSwitch = false;
                        }
                    }

                    contact.SetEnabled(false);
                    
                    return;
                }

                //pas de resitution --> on fait pas le traitement du contact
                if((A.m_Restitution & B.m_type) == 0
                    || (B.m_Restitution & A.m_type) == 0)
                {
                    // E.g. if A.m_Restitution lacks B.m_type, BeginContact may still fire through
                    // m_collidWith, but the bodies do not push each other.
                    contact.SetEnabled(false);
                    return;
                }

                //le contact est deja traité
                if( A is groundShapeContactSolver
                    || B is groundShapeContactSolver)
                {
                    // A ground shape on either side returns with the contact left enabled,
                    // skipping the freeze check and the normal and ground bookkeeping below.
                    return;
                }

                // A touching contact that becomes visible after a view change gets its
                // BeginContact now unless checkSwitchView already raised it, since Box2D will
                // not raise it again.
                if( m_gameContext.vision != m_gameContext.OldVision 
                    && contact.IsTouching() && !m_beganOnSwitch)
                {
                    BeginContact(contact);
                }

                base.PreSolve(contact, ref oldManifold);

                // While the owner's control is frozen the contact is disabled and enableContact
                // keeps the true set above; otherwise both follow m_contactEnable.
                if (m_owner.FreezeControl > 0)
                {
                    contact.SetEnabled(false);
                }
                else
                {
                    contact.SetEnabled(m_owner.m_contactEnable);
                    enableContact = m_owner.m_contactEnable;
                }

                if (contact.IsEnabled() && contact.IsTouching())
                {
                    contact.GetWorldManifold(ref m_gameContext.worldManifold);
                    GameObject main;
                    GameObject other;

                    GameObject p1 = null;
                    GameObject p2 = null;
                    

                    if (A is gameobjectContactSolver)
                    {
                        p1 = ((gameobjectContactSolver)A).m_owner;
                    }
                    if (B is gameobjectContactSolver)
                    {
                        p2 = ((gameobjectContactSolver)B).m_owner;
                    }

                    if(p1 == null || p2 == null)
                    {
                        return;
                    }

                    bool needInvert = true;
                    if (p1 == m_owner)
                    {
                        main = p1;
                        other = p2;
                    }
                    else
                    {
                        main = p2;
                        other = p1;
                        needInvert = false;
                    }

                    // Normals are accumulated only when this solver's own fixture, A when it owns
                    // p1 and B otherwise, is not a sensor.
                    bool colidMainWithOtherNormal = true;
                    if(needInvert)
                    {
                        colidMainWithOtherNormal = !contact.GetFixtureA().IsSensor();
                    }
                    else
                    {
                        colidMainWithOtherNormal = !contact.GetFixtureB().IsSensor();
                    }

                    if(colidMainWithOtherNormal)
                    { 
                        // A's object receives the A-to-B normal and B's object its negation; the
                        // sums and lists grow on each PreSolve call where the contact is enabled
                        // and touching.
                        p1.m_WallNormal += m_gameContext.worldManifold._normal;
                        p2.m_WallNormal += -m_gameContext.worldManifold._normal;

                        p1.m_normalList.Add(m_gameContext.worldManifold._normal);
                        // Each side's m_collideWithObject comes from whether the other object can
                        // crush it.
                        p1.m_collideWithObject = p2.canCrushPlayer(p1);

                        p2.m_normalList.Add(-m_gameContext.worldManifold._normal);
                        p2.m_collideWithObject = p1.canCrushPlayer(p2);
                    }

                    // With a mostly vertical normal, a positive Y sets the ground flag on A's
                    // object and any other value sets it on B's; e.g. (0.1, -1) flags p2.
                    if(Math.Abs(m_gameContext.worldManifold._normal.Y) >
                        Math.Abs(m_gameContext.worldManifold._normal.X))
                    {
                        if(m_gameContext.worldManifold._normal.Y > 0)
                        {
                            p1.m_groundCollidDeteced = true;
                        }
                        else
                        {
                            p2.m_groundCollidDeteced = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears m_beganOnSwitch on every call. Only when the vision differs from OldVision does
        /// it raise EndContact for a touching contact on a hidden owner, or BeginContact for a
        /// visible one. In the second case it sets the flag so PreSolve skips its own late
        /// BeginContact.
        /// </summary>
        private void checkSwitchView(Contact contact)
        {
            m_beganOnSwitch = false;
            if (!(m_gameContext.OldVision == m_gameContext.vision))
            {
                if (m_owner.po.m_vision_layer != m_gameContext.vision
                    && m_owner.po.m_vision_layer != Selectable.Vision_Layer.None)
                {
                    if (contact.IsTouching())
                    {
                        EndContact(contact);
                    }
                }
                else
                {
                    if (contact.IsTouching())
                    {
                        BeginContact(contact);
                        m_beganOnSwitch = true;
                    }
                }
            }
        }
    }
}
