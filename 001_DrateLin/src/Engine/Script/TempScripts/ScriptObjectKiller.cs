/*
 * A one-shot script that flags its parent object for removal, if there is one, and then ends.
 */
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptObjectKiller : BaseScript
    {

        public override void Start()
        {
            if (m_owner.m_parent!=null)
                m_owner.m_parent.po.ToRemove = true;

            ended = true;
        }

        public ScriptObjectKiller()
            : base()
        {
            
        }
    }
}
