/*
 * Calls the manager's gatherLevelData once and marks the script finished in the same Start call,
 * without reading any arguments.
 */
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
    class ScriptGatherLevelData : BaseScript
    {
        public override void Start()
        {
            m_owner.m_manager.gatherLevelData();
            ended = true;
        }
    }
}
