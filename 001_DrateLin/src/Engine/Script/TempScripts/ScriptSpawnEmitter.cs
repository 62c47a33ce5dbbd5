/*
 * Two one-shot scripts. One adds the particle named in args[1] using args[2], and the other
 * respawns the element named in args[1]. Each returns without ending when it has too few
 * arguments.
 */
using System;
using System.Linq;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptSpawnParticle : BaseScript
    {
        public override void Start()
        {

           

            if (args.Count()<3)
            {
                return;
            }

            m_owner.m_manager.AddParticle(args[1], args[2]);
            ended = true;
        }
    }

    class ScriptRespawnEvmnt : BaseScript
    {
        public override void Start()
        {



            if (args.Count() < 2)
            {
                return;
            }

            m_owner.m_manager.SpawnEvmnt(args[1]);
            ended = true;
        }
    }
}
