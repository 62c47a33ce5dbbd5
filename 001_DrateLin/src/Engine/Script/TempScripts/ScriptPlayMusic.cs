/*
 * Plays music through the manager using the second and third arguments; with fewer than three
 * arguments it returns and leaves ended unset.
 */
using System;
using System.Linq;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptPlayMusic : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 3)
            {
                return;
            }
            this.m_owner.m_manager.playMusic(args[1], args[2]);
            ended = true;
        }
    }
}
