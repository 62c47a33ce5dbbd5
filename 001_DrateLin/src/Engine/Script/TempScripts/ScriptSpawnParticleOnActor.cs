/*
 * Spawns the particle named in args[1] on the owner's parent, with an optional offset taken from
 * args[2] and args[3].
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using DrateLin.Actor;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptSpawnParticleOnActor : BaseScript
    {
        public override void Start()
        {
            // With fewer than three args, Start returns without ending. With exactly three, the
            // offset stays zero and args[2] is ignored.
            if (args.Count() < 3)
                return;
            Vector2 pos = Vector2.Zero;
            if (args.Count() > 3)
            {
                // A failed TryParse leaves that coordinate at 0, so "12" and "abc" give the offset
                // (12, 0).
                int x, y = 0;
                int.TryParse(args[2], out x);
                int.TryParse(args[3], out y);
                pos = new Vector2(x, y);
            }
            m_owner.m_manager.AddParticle(args[1], pos, m_owner.m_parent, 0, 1);

            ended = true;
        }
    }
}
