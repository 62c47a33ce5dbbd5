/*
 * A script that pulls a Lyft player toward a fixed centre while the player is in the BUMP state.
 * Start takes the centre from the world tag named in args[1], or from the parent object's centre
 * when no tag is given or the tag is not found. It then schedules Magneting with Sleep(30).
 * Magneting reschedules itself the same way until Stop clears Active; after that, the next call
 * ends the script.
 */
using System;
using System.Linq;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptMagneto : BaseScript
    {

        bool Active;
        Vector2 MagnetCenter;

        public override void Start()
        {

            // Fewer than two arguments means no tag name, so the parent's centre is used.
            if (args.Count() < 2)
            {
                MagnetCenter = m_owner.m_parent.GetCenterPosition();
                Active = true;
                Sleep(30, Magneting);
            }
            else
            {
                int x = 0;
                int y = 0;
                if (m_owner.m_manager.getWorldTagposition(args[1], ref x, ref y))
                {
                    MagnetCenter = new Vector2((float)x,(float)y);
                }
                else
                {
                    MagnetCenter = m_owner.m_parent.GetCenterPosition();

                }

           
                Active = true;
                Sleep(30, Magneting);
            }
        }

        public void Magneting()
        {
            Lyft player = m_owner.m_manager.getPlayer() as Lyft;
            if (player != null)
            {
                if (player.po.m_State == PlayerStates.BUMP)
                {
                    // The direction is normalised, so the force has the same size of 700 at any
                    // distance. At the exact centre the zero vector is kept, because normalising
                    // it in XNA gives NaN.
                    Vector2 dir = MagnetCenter - player.GetCenterPosition();
                    if (dir != Vector2.Zero)
                    {
                        dir = Vector2.Normalize(dir);
                    }
                    player.applyForce(dir*700);
                }
               
            }

            if (Active)
                Sleep(30, Magneting);

            else
                ended = true;
        }

        public override void Stop()
        {
            // Stop marks the script ended directly, as well as stopping the rescheduling.
            Active = false;
            ended = true;
        }



    }
}
