/*
 * Bundles a script's reflection data, its manager, the script object and the GameObject it acts
 * on, and forwards frame updates to the script.
 */
using System;
using Microsoft.Xna.Framework;
using System.Reflection;
using DrateLin.Actor;


namespace DrateLin.Engine.Script
{
    public class ScriptInstance
    {
        public Module m_module;
        public Type m_type;
        public MethodInfo m_methodInfo;
        public ScriptManager m_manager;
        public BaseScript m_script;
        public GameObject m_parent;

        public bool update(GameTime dt)
        {
            // The bool returned is the script's own update result.
            return m_script.update(dt.ElapsedGameTime.Milliseconds);
        }
    }    
}
