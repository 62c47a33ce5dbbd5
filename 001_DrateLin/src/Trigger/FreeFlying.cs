/*
 * A trigger zone that puts a player into the POWERFLYING state on entry, keeps forcing it back
 * into that state while inside, and resets it to standing on exit.
 */
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Trigger;
using DrateLin.Actor.Players;
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;

namespace DrateLin.Trigger
{
    // this is supposed to be used to simulate flying/floating movement for special physic levels, like with space level or swimming level
    public class FreeFlying : TriggerGeneric
    {
        public FreeFlying(Texture2D sprite, Rectangle prim, Game g) :
            base(sprite, prim, g)
        {
        }
        public FreeFlying(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            : base(t, g)
        {
        }
        public FreeFlying(TriggerShape t, Game g)
            : base(t, g)
        {
        }

        public override void onCollide(GameObject po)
        {
            // State sounds stop before entry so the swim sound replaces them.
            po.stopStateSounds();
            base.onCollide(po);
            Player p = po as Player;
            if (p != null)
            {
                p.playSound("Flyn_normal", "Flyn_swim");
                p.po.m_direction = Direction.RIGHT;
                p.m_vulnerable = true;
                p.po.m_State = PlayerStates.POWERFLYING;
                this.m_CurrentGo.m_noFlip = true;
            }
        }

        public override void collideUpdate()
        {
            // Dying players are left alone so their death state is not replaced.
            if (this.m_CurrentGo.GetState() == PlayerStates.DIEFALLING || this.m_CurrentGo.GetState() == PlayerStates.DIEHURT)
            {
            }
            else if (this.m_CurrentGo is Player && this.m_CurrentGo.GetState() != PlayerStates.POWERFLYING)
            {
                //to override animation when player is fixed and must go to fly animation, put condition on especials states
                if (this.m_CurrentGo.GetState() == PlayerStates.DASH)
                {

                }
                else
                {
                    this.m_CurrentGo.playSound("Flyn_normal", "Flyn_swim");
                    (this.m_CurrentGo as Player).po.m_State = PlayerStates.POWERFLYING;
                    this.m_CurrentGo.m_noFlip = true;
                    // Speed is zeroed on re-entry, for example after a dash ends inside the zone,
                    // so the player restarts flying from rest.
                    this.m_CurrentGo.speed = Vector2.Zero;
                }
            }
        }

        public override void effectOut(GameObject go)
        {
            // Vibration on player one is cleared on every exit.
            GamePad.SetVibration(PlayerIndex.One, 0, 0);
            if (m_CurrentGo != null)
            {
                m_CurrentGo.StopSound("Flyn_swim");
            }
            // Undoes what entry set: flipping, tilt, fall animation, state and the body's linear
            // damping, which is set to zero rather than to a saved value.
            go.m_noFlip = false;
            go.angle = 0.0f;
            if (go.m_myMachine != null) go.m_myMachine.stopFallAnim();
            go.po.m_State = PlayerStates.STANDING;
            if (go.m_body != null) go.m_body._linearDamping = 0.0f;
            base.effectOut(go);
        }
        
    }
}
