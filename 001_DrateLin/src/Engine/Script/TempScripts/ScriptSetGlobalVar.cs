/*
 * Script that sets the global variable named in args[1] to the float in args[2] and ends at once;
 * a value that fails to parse is stored as 0.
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
    class ScriptSetGlobalVar : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 3)
            {
                return;
            }

            float value = 0;
            float.TryParse(args[2], out value);

            m_owner.m_manager.SetGlobalVariable(args[1], value);
            ended = true;
        }
    }
}
