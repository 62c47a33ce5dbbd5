/*
 * Flags the owner's parent for removal and spawns an actor at the parent's centre, with third
 * argument 0; with no parent it only ends.
 */
using DrateLin.Actor;

namespace DrateLin.Engine.Script.TempScripts {
    class ScriptRecycling : BaseScript
    {
        public override void Start()
        {
            if (m_owner.m_parent != null)
            {
                int posX = (int)m_owner.m_parent.GetCenterPosition().X;
                int posY = (int)m_owner.m_parent.GetCenterPosition().Y;
                m_owner.m_parent.po.ToRemove = true;
                m_owner.m_manager.SpawnActor(posX, posY, 0);
            }
            ended = true;
        }
    }
}
