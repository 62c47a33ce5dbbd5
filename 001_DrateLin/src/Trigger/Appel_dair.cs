/*
 * Trigger zone that makes the player swim. On entry, and on every update while inside, a
 * qualifying player is set to SWIMING, facing right, with flipping disabled and speed zeroed. The
 * swim sound plays only when the player's control is not frozen. On exit the swim sound stops, the
 * object leaves at speed 10 along its current angle, angle and flipping are reset, and SWIMING
 * falls back to CLASSIC.
 */
using System;
using ToMapEditor.Selectable.Trigger;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Players;
using DrateLin.Actor;
using Microsoft.Xna.Framework.Input;

namespace DrateLin.Trigger
{
    class Appel_dair : TriggerGeneric
    {
        public Appel_dair(Texture2D sprite, Rectangle prim, Game g) : base(sprite, prim, g) { }
        public Appel_dair(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g) : base(t, g) { }
        public Appel_dair(TriggerShape t, Game g) : base(t, g) { }
        public override void onCollide(GameObject po)
        {
            // State sounds are stopped for any object that enters, player or not.
            po.stopStateSounds();
            base.onCollide(po);
            
            var player = po as Player;
            // A player in RAYONFREEZE enters without being switched to swimming.
            if (player != null && po.GetState() != PlayerStates.RAYONFREEZE)
            {
                if (po.FreezeControl < 1)
                {
                    po.playSound("Flyn_normal", "Flyn_swim"); 
                }

                po.po.m_direction = Direction.Right;
                player.po.m_State = PlayerStates.SWIMING;
                // These writes go through m_CurrentGo, after base.onCollide has run.
                m_CurrentGo.m_noFlip = true;
                m_CurrentGo.speed = Vector2.Zero;
            }
        }
        public override void collideUpdate()
        {
            // Dead, protected or PASSAGECOURANT objects are left fully alone, including their
            // m_canMove flag.
            if (m_CurrentGo.GetState() == PlayerStates.DEAD || m_CurrentGo.GetState() == PlayerStates.PROTECTED || m_CurrentGo.GetState() == PlayerStates.PASSAGECOURANT) 
            {
                return;
            }
            else
            {
                // Every other object inside gets movement re-enabled on each update.
                m_CurrentGo.po.m_canMove = true;
                // The swim setup is applied again only when a player inside has dropped out of
                // SWIMING, for example after RAYONFREEZE ends.
                if (m_CurrentGo as Player != null && m_CurrentGo.GetState() != PlayerStates.SWIMING)
                {
                    if (m_CurrentGo.GetState() != PlayerStates.RAYONFREEZE)
                    {
                        if (m_CurrentGo.FreezeControl < 1)
                        {
                            m_CurrentGo.playSound("Flyn_normal", "Flyn_swim");
                        }
                        ((Player)m_CurrentGo).po.m_State = PlayerStates.SWIMING;
                        m_CurrentGo.po.m_direction = Direction.Right;
                        m_CurrentGo.m_noFlip = true;
                        m_CurrentGo.speed = Vector2.Zero;
                    }
                }
            }
        }
        
        public override void effectOut(GameObject go)
        {
            // Gamepad one's vibration is cleared on every exit, whether or not there is a current
            // object.
            GamePad.SetVibration(PlayerIndex.One, 0,
                                    0);
            // With no current object, only the base exit runs.
            if (m_CurrentGo == null) 
            {
                base.effectOut(go);
            }
            else
            {
                m_CurrentGo.StopSound("Flyn_swim");

                // Exit velocity comes from the angle in radians: angle 0 gives (10,0), and π/2
                // gives (0,10).
                m_CurrentGo.speed = new Vector2((float)Math.Cos((double)m_CurrentGo.angle) * 10, (float)Math.Sin((double)m_CurrentGo.angle) * 10);
                
                m_CurrentGo.m_noFlip = false;
                m_CurrentGo.angle = 0;
                GamePad.SetVibration(PlayerIndex.One, 0,
                                    0);
                m_CurrentGo.m_myMachine.stopFallAnim();
                // Only a swimming object is returned to CLASSIC; any other state is kept.
                if (m_CurrentGo.po.m_State == PlayerStates.SWIMING)
                {
                    m_CurrentGo.po.m_State = PlayerStates.CLASSIC;
                }
                base.effectOut(go);
            }
        }


    }
}
