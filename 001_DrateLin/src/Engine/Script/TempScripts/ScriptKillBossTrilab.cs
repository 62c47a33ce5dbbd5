/*
 * A script that shakes the screen, then fires fifteen explosion particles scattered around the
 * world tag named in args[1], with a Sleep of 200 between each. It ends with one more particle at
 * the tag itself. The first explosion fires inside Start, and each later one is scheduled by the
 * call before it.
 */
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptKillBossTrilab : BaseScript
    {
        public int loops=0;

        public override void Start()
        {
            m_owner.m_manager.shakeEffect("5", "100", "3000");

            addParticle();
        }

        void addParticle()
        {
            Vector2 pos=Vector2.Zero;
            // The tag position is looked up again on every call.
            pos=m_owner.m_manager.getWorldTagposition(args[1]);
            // Each axis uses its own GetRandom result r. X moves by r*800-400, so r of 0.25 gives
            // -200; Y moves by r*300-150.
            int x=(int)(pos.X +  m_owner.m_manager.GetRandom() * 800 - 400);
            int y=(int)(pos.Y + m_owner.m_manager.GetRandom() * 300 - 150);

            m_owner.m_manager.AddParticle("boss01_explosion1",x,y);

            loops++;
            // loops counts explosions already fired. After the fifteenth, the final particle plays
            // and the script ends.
            if (loops < 15)
            {
                Sleep((int)(200.0f), addParticle);
            }
            else
                {
                    
                    m_owner.m_manager.AddParticle("escape_ywok", (int)pos.X, (int)pos.Y);
                
                    ended = true;
                }
            
        }
    }
}
