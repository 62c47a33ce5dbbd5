/*
 * Plays queued animations on the AnimBackground found by args[1]; with fewer than 3 args it
 * returns at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateLin.Engine.Background;
namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptPlayBgAnimation : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 3)
                return;
            var temp = m_owner.m_manager.getBackgroundByName(args[1]) as AnimBackground;
            if (temp != null)
            {
                int i = 2;
                // With interupt, args[3] is set immediately and the queue starts at args[4]: args
                // {x, sky, interupt, idle, a, b} sets idle and queues a, b; otherwise the queue
                // starts at args[2].
                if (args[2].CompareTo("interupt") == 0)
                {
                    i = 4;
                    temp.setAnimation(args[3]);
                }
                var toad = new List<string>();
                for (; i < args.Count(); i++)
                {
                    toad.Add(args[i]);
                }
                temp.prepareAnim(toad);
            }

            ended = true;
        }
    }
}
