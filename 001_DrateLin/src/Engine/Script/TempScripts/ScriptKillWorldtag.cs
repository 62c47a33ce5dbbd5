/*
 * Removes the world tag named by args[1] and recomputes the camera's level bounds without it. With
 * fewer than two args it returns without setting ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using DrateLin.Engine.Script;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptKillWorldtag:BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 2) return;
            if (this.m_owner.m_manager.Game.LevelContainer.getWorldTag(args[1]) != null)
            {
                this.m_owner.m_manager.Game.LevelContainer.m_worldtags.Remove(args[1]);
                this.m_owner.m_manager.Game.Camera.m_boundinglevel = this.m_owner.m_manager.Game.LevelContainer.GetBoundingLevel();
            }
            ended = true;
        }
    }
}
