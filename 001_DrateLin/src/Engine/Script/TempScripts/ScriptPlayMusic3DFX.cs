/*
 * Plays a 3D music effect at the world position of the tag named in args[3], passing args[1] and
 * args[2] to playMusic3dFx together with a looping flag.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;
using DrateLin;
using DrateLin.Trigger;


//ex: PlayMusic3DFX eventname fx tag
namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptPlayMusic3DFX : BaseScript
    {
        public override void Start()
        {
            // With fewer than four args, Start returns and ended stays false.
            if(args.Count() < 4)
                return;
            bool looping =  true;
            // looping defaults to true and is parsed only when there are exactly five args. An
            // unparsable args[4], such as "yes", makes TryParse set it to false.
            if(args.Count() == 5)
            {
                Boolean.TryParse(args[4], out looping);
            }
            Vector2 position = m_owner.m_manager.getWorldTagposition(args[3]);

            m_owner.m_manager.playMusic3dFx(args[1], args[2], position, looping);
            ended = true;
        }
    }
}
