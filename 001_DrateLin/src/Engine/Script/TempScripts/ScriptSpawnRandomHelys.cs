/*
 * Spawns args[1] actors, one every args[2] Sleep units. Each actor is picked at random from the
 * names in args[3] onward. With fewer than four args it returns without ending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using DrateLin.Engine.Script;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptSpawnRandomHelys:BaseScript
    {
        private List<string> wtLst = new List<string>();
        private int frequency = 0;
        private int nbHelys = 0;

        public override void Start()
        {
            if (args.Count() < 4) return;
            int.TryParse(args[1], out nbHelys);
            int.TryParse(args[2],out frequency);
            for (int i = 3; i < args.Count(); i++)
            {
                wtLst.Add(args[i]);
            }
            spawnHelys();
        }

        public void spawnHelys()
        {
            // The count is decremented first: a count of 2 spawns twice and the third call ends
            // the script, while a count that fails to parse (0) ends at once.
            nbHelys--;
            if (nbHelys < 0)
            {
                ended = true;
                return;
            }
            int ran = (int)FlynTools.RandomBetween(0f,wtLst.Count());
            this.m_owner.m_manager.SpawnActor(wtLst[ran], 0);
            Sleep(frequency, spawnHelys);
        }
    }
}
