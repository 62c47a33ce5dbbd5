/*
 * Plays a music effect named by args[1] and args[2], looping by default, then ends.
 */
using System;
using System.Linq;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptPlayMusicFX : BaseScript
    {

        
        public override void Start()
        {
            // With fewer than three arguments it returns without setting ended.
            if (args.Count() < 3)
            {
                return;
            }

            bool loop = true;

            if (args.Count() == 4)
            {
                // A fourth argument overrides looping. If it does not parse, TryParse sets loop to
                // false.
                bool.TryParse(args[3],out loop);
            }
            m_owner.m_manager.playMusicFX(args[1], args[2],loop);


            ended = true;
        }

    }
}
