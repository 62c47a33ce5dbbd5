/*
 * Script that moves the camera in a cinematic to a named world tag and returns it to normal after
 * a delay. args[1] is the tag and args[2] the delay. Start begins a travel of 0.5 and Sleep later
 * calls Part2, which restores the normal camera and ends the script.
 */
using System;
using System.Linq;

using DrateLin;
using DrateLin.Engine;
using DrateLin.Engine.Script;
using DrateLin.Actor.Gameobject;

using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptFixCamera : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 3)
            {
                return;
            }

            int targetX = 0;
            int targetY = 0;

            m_owner.m_manager.getWorldTagposition(args[1], ref targetX, ref targetY);


            GameCamera c = m_owner.m_manager.Game.Camera;
            c.m_onGameCinematic = true;
            c.State = CameraState.CINEMATIC;
            c.travelTime = 0.5f;
            c.m_currentTravelTime = 0;
            c.startPosition = c.Position;
            // World Y is negated for the camera target.
            c.TargetCinematic = new Vector2(targetX, -targetY);

            int time = 1000;
            Int32.TryParse(args[2], out time);
            Sleep(time, Part2);

            
        }

        void Part2()
        {
            GameCamera c = m_owner.m_manager.Game.Camera;
            c.State = CameraState.NORMAL;
            c.m_onGameCinematic = false;
            ended = true;
        }

    }
}
