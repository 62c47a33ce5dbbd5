/*
 * Ends the current level after a delay. It waits args[2] milliseconds (600 by default) and starts
 * a fade. 600 ms later it sets the fade again and ends the level with the id parsed from args[1].
 */
using System;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using DrateLin.Actor.PNJ;
using Microsoft.Xna.Framework.Audio;
using SlimDX.DirectInput;
using ToMapEditor.Selectable;
using Scaleform.GFx;
using Microsoft.Xna.Framework.Input;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptEndLevel : BaseScript
    {
        public override void Start()
        {
            int endScriptDelay = 600;

            if (args.Length > 2)
            {
                // A non-numeric args[2] makes TryParse set the delay to 0 rather than keep 600.
                Int32.TryParse(args[2], out endScriptDelay);
            }

            Sleep(endScriptDelay, StartDelay); 
        }

        void StartDelay()
        {
            m_owner.m_manager.fadeEFFect("1", "500", "0");
            Sleep(600, Part2); 
        }

        void Part2()
        {
            int nextId =0;
            if (args.Length > 1)
            {
                // A missing or unparsable args[1] gives level id 0.
                Int32.TryParse(args[1], out nextId);
            }

            m_owner.m_manager.fadeEFFect("0", "0", "1");
            m_owner.m_manager.EndCurrentLevel(nextId,false);
            ended = true;
        }
    }
}
