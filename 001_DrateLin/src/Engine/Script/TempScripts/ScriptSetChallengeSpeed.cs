/*
 * Sets the challenge speed from a whole-number percentage in args[1], converted to a fraction.
 */
using System;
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
    public class ScriptSetChallengeSpeed : BaseScript
    {
        public override void Start()
        {
            if (args.Length > 1)
            {
                int speedPercentage = 0;
                // "75" gives 0.75. Text that does not parse leaves 0, which gives 0.0. With no
                // args[1], the speed is untouched but the script still ends.
                Int32.TryParse(args[1], out speedPercentage);
                m_owner.m_manager.setChallengeSpeed((float)speedPercentage / 100.0f);
            }
            ended = true;
        }
    }
}
