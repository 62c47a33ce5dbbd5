/*
 * A trigger area that hurts players. onCollide calls onHit on a player who enters it.
 * collideUpdate repeats the check on later updates while the current object is still inside,
 * clearing colliding before the hit. Players who are invulnerable, dying or in m_NoobMode are
 * spared, though collideUpdate ignores invulnerability when EditorTrigger.forceEwokContact is set.
 * Objects that are not players are ignored.
 */
using DrateLin.Controller;
using ToMapEditor.Selectable.Trigger;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Trigger
{
    class HittingTrigger:TriggerGeneric
    {
        
        
        /// <summary>
        /// The three constructors only forward to the matching TriggerGeneric constructors.
        /// </summary>
        public HittingTrigger(Texture2D sprite, Rectangle prim, Game g) : base(sprite,  prim, g) 
        {
            
            
        }

        public HittingTrigger(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g) : base(t,  g) 
        {
        }

        public HittingTrigger(ToMapEditor.Selectable.Trigger.TriggerShape t, Game g) : base(t,  g) 
        {
        }


        

        
        public override void onCollide(GameObject po)
        {
            base.onCollide(po);

            Player p = po as Player;
            if (p == null)
            {
                return;
            }

            // onCollide has no forceEwokContact override, so a player who is invulnerable on entry
            // is never hit here.
            if ((!po.m_vulnerable) || (po.po.m_State==PlayerStates.DYING) || (p.m_NoobMode))
                {
                    return;
                }

                if (po is Player)
                {
                    ((Player)po).onHit();
                }
        }


        public override void collideUpdate()
        {
            base.collideUpdate();
            
            Player p = m_CurrentGo as Player;
            if (p == null)
            {
                return;
            }

            // Invulnerability protects the player only while forceEwokContact is false. Dying
            // players and those in m_NoobMode are spared either way.
            if (((!m_CurrentGo.m_vulnerable) && !EditorTrigger.forceEwokContact) || (m_CurrentGo.po.m_State==PlayerStates.DYING) || (p.m_NoobMode))
            {
                return;
            }

            if (m_CurrentGo is Player)
            {
                colliding = false;
                ((Player)m_CurrentGo).onHit();
            }
        }
    }
}
