/*
 * Queues animations on a named GameObject. args[1] names the object, and every entry from args[2]
 * on is an animation name, kept in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;
using DrateLin;
using DrateLin.Trigger;
using DrateLin.Actor;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptPlayActorAnim : BaseScript
    {
        public override void Start()
        {
            // Fewer than three args leaves ended false. An unknown object name still ends the
            // script.
            if (args.Count() < 3)
                return;

            GameObject actor = m_owner.m_manager.GetObjectByName(args[1]);
            if (actor != null)
            {
                List<String> anims = new System.Collections.Generic.List<string>();
                // For example, four args with args[2] "open" and args[3] "idle" give the list
                // ["open", "idle"].
                for( int i = 2; i < args.Count(); i++)
                {
                    anims.Add(args[i]);
                }
                actor.prepareAnim(anims, true);
            }
            ended = true;
        }
    }
}
