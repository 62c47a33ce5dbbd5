/*
 * Plays a boss death effect: a screen shake, then explosion particles spawned every 200 timer
 * units around the boss or a named world tag.
 */
using DrateLin.Actor;
using DrateLin.Actor.Enemies.Boss;
using Microsoft.Xna.Framework;
using System;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptKillBoss : BaseScript
    {
        public int loops = 0;

        public override void Start()
        {
            m_owner.m_manager.shakeEffect("5","100","3000");
            addParticle();
        }
        private void addParticle()
        {

            Vector2 position = Vector2.Zero;

            // Without a tag name in args[1], the position comes from the object named "boss", cast
            // to BossTricoton.
            if(args.Length < 2 )
            {
                BossTricoton boss = m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossTricoton;
                position = boss.m_Object.GetCenterPosition();
           }
            else
            {
                position = m_owner.m_manager.getWorldTagposition(args[1]);
            }
            // Each axis gets an offset of GetRandom()*200-100, so a random value of 0.25 shifts
            // the particle by -50.
            int x = (int)(position.X + m_owner.m_manager.GetRandom() * 200  - 100);
            int y = (int)(position.Y + m_owner.m_manager.GetRandom() * 200  - 100);
            
            
            m_owner.m_manager.AddParticle("boss01_explosion1",x,y);

            loops++;

            // The call from Start brings loops to 1, so 15 particles spawn before ended is set.
            if (loops < 15)
            {
                 Sleep(200, new Action(addParticle));
            }
            else
            {
                 ended = true;   
            }
           
        }
    }

}
