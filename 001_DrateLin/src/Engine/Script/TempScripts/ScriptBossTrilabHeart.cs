/*
 * If the object named boss is a BossTrilab with zero life, fades and then ends the level through
 * Part2, which is given to Sleep. Otherwise it calls onEnteringHeart and finishes.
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
using DrateLin.Actor.Enemies.Boss;
namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossTrilabHeart : BaseScript
    {
        public override void Start()
        {
            // If no BossTrilab named boss is found, Start returns with ended still false.
            BossTrilab boss = m_owner.m_manager.GetObjectByName("boss") as BossTrilab;
            if( boss != null )
            {
                if (boss.m_life == 0)
                {
                    m_owner.m_manager.fadeEFFect("1", "500", "0");
                    // ended stays false here. Part2, handed to Sleep with 500, sets it after
                    // EndCurrentLevel.
                    Sleep(500, Part2);
                }
                else
                {
                    boss.onEnteringHeart();
                    ended = true;
                }
            }      
        }

        void Part2()
        {
            m_owner.m_manager.EndCurrentLevel(29, false);
            ended = true;
        }
    }
}
