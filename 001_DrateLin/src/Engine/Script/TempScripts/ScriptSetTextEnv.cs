/*
 * Script that writes text into the tutorial button text field of a named animated background and
 * then ends. args[1] names the background. args[2] is the text itself, or, when a fourth argument
 * exists, a button name that getButtonText turns into text.
 */
using System;
using System.Linq;

using DrateLin;
using DrateLin.Engine;
using DrateLin.Engine.Script;
using DrateLin.Actor.Gameobject;

using Microsoft.Xna.Framework;
using DrateLin.Engine.Background;
using ScaleformNet;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptSetTextEnv : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 3)
            {
                ended = true;
                return;
            }

            AnimBackground bg = m_owner.m_manager.getBackgroundByName(args[1]) as AnimBackground;

            if (bg != null)
            {
                string textValue = args[2];
                if (args.Count() > 3) textValue = getButtonText(args[2]);
                // The GFXValue is disposed right after SetVariable.
                using (GFXValue valueText = new GFXValue(textValue))
                {
                    bg.m_apm.SetVariable("_root.tuto.btnInstance.animText.text", valueText);
                }
            }
            ended = true;
        }

        string getButtonText(string buttonName)
        {
            if (buttonName.CompareTo("helysCount")==0)
            {
                // collectedWings is indexed from zero, so world 1 reads index 0; e.g. a count of 5
                // gives "x 5".
                int current = m_owner.m_manager.Game.GameSaveData.collectedWings[(m_owner.m_manager.Game.LevelContainer.getWorldId() -1)];
                return "x "+current.ToString();
            }
            return m_owner.m_manager.Game.ControlerManager.getButtonText(buttonName);
        }

        
    }
}
