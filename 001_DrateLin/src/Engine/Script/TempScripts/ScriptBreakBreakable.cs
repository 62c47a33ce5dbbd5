/*
 * Prints args[1], then sets m_mustBreak on every gameBreakable with that name and ends at once.
 */
using System;
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBreakBreakable : BaseScript
    {

        public override void Start()
        {
            Console.WriteLine(args[1]);
            foreach (GameObject g in m_owner.m_manager.GetListByName(args[1]))
            {
                gameBreakable go = g as gameBreakable;
                if (go != null)
                {
                    go.m_mustBreak = true;
                }
            }
            this.ended = true;

        }
    }
}
