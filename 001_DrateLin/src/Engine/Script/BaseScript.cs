/*
 * Base for timed scripts. Main binds the script to its owner, reads its parameters and then calls
 * the subclass's Start. Start either finishes at once by setting ended or schedules work with
 * Sleep. After that, each update call counts the timer down and runs the stored action once the
 * timer drops below zero.
 */
using DrateLin.Actor;
using DrateLin.Actor.Enemies.Boss;
using System;
using System.Collections.Generic;
namespace DrateLin.Engine.Script
{
    public abstract class BaseScript
    {
        /// <summary>
        /// Starts at int.MaxValue so the countdown stays far from zero until Sleep sets a real
        /// delay.
        /// </summary>
        public int timer = int.MaxValue;

        public bool ended = false;

        public ScriptInstance m_owner;

        public string[] args;
        Action nextAction = null;
  

        public abstract void Start();

        public void Main(ScriptInstance owner)
        {
            owner.m_script = this;
            m_owner = owner;
            // Args are read before Start because subclasses use them inside Start.
            args = owner.m_manager.getScriptParams();
            Start();
        }

        public bool IsGamePaused()
        {
            return m_owner.m_manager.Game.GameContext.Pause;
        }

        public void WaitForPause()
        {

        }

        public void Sleep(int time, Action a)
        {
            timer = time;
            nextAction = a;
        }

        public virtual void Stop()
        {

        }

        public bool update(int dt)
        {
            timer -= dt;
            // Once the timer is below zero, the action runs on every call until the action calls
            // Sleep again to reset the timer.
            if (timer < 0)
            {
                nextAction();
            }
            return ended;
        }

        public SortedDictionary<int,List<GameObject>> SortGroupeByDistance(List<GameObject> grp)
        {
            //Tri les ennemi du plus proche au plus loin
            SortedDictionary<int, List<GameObject>> closeObjs = new SortedDictionary<int, List<GameObject>>();

            int distance = 0;
            foreach (GameObject go in grp)
            {
                distance = (int)(this.m_owner.m_parent.GetCenterPosition() - go.GetCenterPosition()).Length();
             
                // The distance is truncated to int and used as the key, so objects at 3.2 and 3.7
                // share key 3. The sorted keys come out nearest first.
                if (closeObjs.ContainsKey(distance))
                {
                    closeObjs[distance].Add(go);
                }
                else
                {
                    List<GameObject> objs = new List<GameObject>();
                    objs.Add(go);
                    closeObjs.Add(distance, objs);
                }
            }
            return closeObjs;
        }
        
    }
}
