/*
 * Script that makes the B2Slot named in args[1] one-way by clearing isReversible. A full slot then
 * can no longer be emptied and draws with the irreversible shader. Objects that are not a B2Slot
 * are ignored.
 */
using DrateLin;
using DrateLin.Engine;
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;
using DrateLin.Engine.Physic;
using DrateLin.Engine.Script;

using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptsetSlotReversible : BaseScript
    {
        public override void Start()
        {
            if (args.Length < 2)
            {

                return;
            }
            B2Slot slot = null;

            slot = m_owner.m_manager.GetObjectByName(args[1]) as B2Slot;



            if (slot != null )
            {
                
                (slot.po as B2BulleSlot).isReversible = false;
            }


            ended = true;
        }
    }
}
