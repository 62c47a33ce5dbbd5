/*
 * Runs scripts named in an editor trigger's text when an object collides, and stops them when the
 * object leaves. Tag and EffectOut hold one script call per line, and each line is split on
 * spaces. The first token is looked up through LevelContainer.getScript, and the whole token array
 * is given to ScriptManager.RunOnly. Scripts started on entry are kept in listScript so effectOut
 * can stop them; scripts started from EffectOut are not kept.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Trigger;
using DrateLin.Engine;
using DrateLin.Engine.Script;
using DrateLin.Actor;
using DrateLin;

namespace DrateLin.Trigger
{
    class executeScriptTrigger : TriggerGeneric
    {
        /// <summary>
        /// Filled by onCollide. effectOut empties it after stopping each script; onDelete empties
        /// it without stopping them.
        /// </summary>
        List<ScriptInstance> listScript;

        public executeScriptTrigger(Texture2D sprite, Rectangle prim, Game g)
            : base(sprite, prim, g)
        {
            listScript = new List<ScriptInstance>();
        }

        public executeScriptTrigger(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            : base(t, g)
        {
            listScript = new List<ScriptInstance>();
        }

        public executeScriptTrigger(TriggerShape t, Game g)
            :base( t, g)
        {
            listScript = new List<ScriptInstance>();
        }

        public override void onCollide( GameObject po)
        {
            // A trigger that is already used, or marked for removal, runs nothing.
            if (m_Used || EditorTrigger.ToRemove )
                return;

            string tag = EditorTrigger.Tag;
            string[] allInstances = tag.Split('\n');
            foreach (string instance in allInstances)
            {
                string[] stringToken;
                string myinstance = instance;
                stringToken = myinstance.Split(' ');
                ScriptInstance script = m_game.LevelContainer.getScript(stringToken[0]);
                if (script == null)
                {
                    // An unknown name ends the whole call. Later lines are not run and
                    // base.onCollide is skipped, while scripts already started from earlier lines
                    // stay in listScript.
                    return;
                }

                script.m_parent = po;
                m_game.ScriptManager.RunOnly( script, stringToken ); //available instances in stringToken[0], stringToken[1]...
                listScript.Add(script);
            }
            base.onCollide( po );
        }

        public override void effectOut( GameObject po  )
        {
            bool  doEffectOut = true;
            // EffectOut scripts run only when the trigger is not marked for removal and EffectOut
            // has text. The entered scripts are stopped in either case.
            doEffectOut =  ! EditorTrigger.ToRemove  &&  !String.IsNullOrEmpty(EditorTrigger.EffectOut);

            if ( doEffectOut )
            {
                string tag = EditorTrigger.EffectOut;
                string[] allInstances = tag.Split('\n');
                foreach (string instance in allInstances)
                {
                    string[] stringToken;
                    string myinstance = instance;
                    stringToken = myinstance.Split(' ');                
                    ScriptInstance script = m_game.LevelContainer.getScript(stringToken[0]);
                    if (script == null)
                    {
                        // An unknown script here is skipped; the entered scripts are still stopped
                        // and base.effectOut still runs.
                        continue;
                    }

                    script.m_parent = po;
                    m_game.ScriptManager.RunOnly(script, stringToken); //available instances in stringToken[0], stringToken[1]...                    
                }
            }
            // Stop runs after the EffectOut scripts have started. A script added twice on entry is
            // stopped twice.
            foreach (ScriptInstance script in listScript)
            {
                script.m_script.Stop();
            }
            listScript.Clear();
            base.effectOut(po);
        }

        public override void onDelete()
        {
            // Clearing drops the references without calling Stop on the scripts.
            listScript.Clear();
            base.onDelete();
        }
    }
}
