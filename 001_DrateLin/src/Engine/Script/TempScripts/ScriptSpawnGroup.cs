/*
 * Spawns the manager group whose id is args[1], with an optional force flag read from args[2].
 */
using System;
using System.Linq;
using DrateLin.Actor;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptSpawnGroup : BaseScript
    {
        public override void Start()
        {
            // With fewer than two args, Start returns without setting ended.
            if (args.Count() < 2)
                return;
            bool force = false;
            // force stays false unless exactly three args are given and args[2] parses, e.g.
            // "true".
            if (args.Count()==3)
            {
                bool.TryParse(args[2], out force);
            }
           
            int id;
            if (int.TryParse(args[1], out id))
            {
                // Negative or unparsable ids skip the spawn, but the script still ends.
                if (id > -1)
                {
                    m_owner.m_manager.SpawnGroup(id,force);
                }
            }
            ended = true;
        }
    }
}
