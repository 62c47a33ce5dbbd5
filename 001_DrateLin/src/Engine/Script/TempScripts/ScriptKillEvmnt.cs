/*
 * Kills every EnvironnementParticle among the objects listed under the name in args[1], skipping
 * other object types, then marks the script ended.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Engine.Script;

namespace DrateLin.Engine.Script.TempScripts
{
    using DrateLin.Actor;
    using DrateLin.Actor.Gameobject;

    class ScriptKillEvmnt : BaseScript 
    {
        public override void Start()
        {
            // Without a name argument it returns at once.
            if (args.Count<string>() < 2)
            {
                return;
            }
            foreach (GameObject gameobject in m_owner.m_manager.GetListByName(args[1]))
            {
                EnvironnementParticle targetEnvParticle = gameobject as EnvironnementParticle;
                if (targetEnvParticle != null)
                {
                    targetEnvParticle.killMe();
                }
            }
            ended = true;
        }
    }
}
