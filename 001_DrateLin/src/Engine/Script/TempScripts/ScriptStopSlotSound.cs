/*
 * Stops the sound named by args[2] on the B2Slot named by args[1]. The script ends even if no such
 * slot exists, but with fewer than three arguments it returns without ending.
 */
using System.Linq;
using DrateLin.Actor.Gameobject;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptStopSlotSound : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 3)
            {
                return;
            }
            B2Slot slot = m_owner.m_manager.GetObjectByName(args[1]) as B2Slot;
            if (slot != null)
            {
                slot.StopSlotSound(args[2]);
            }
            ended = true;
        }
    }
}
