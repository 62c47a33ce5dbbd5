/*
 * Once bossEnded reports true, fades out and ends the current level in endBoss, which is given to
 * Sleep.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using DrateLin;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptEndBossPart1 : BaseScript
    {
        public override void Start()
        {
            // If bossEnded is false, Start returns and ended stays false.
            if( m_owner.m_manager.bossEnded())
            {
                m_owner.m_manager.fadeEFFect("1", "500", "0");
                // ended is set only in endBoss.
                Sleep(500, endBoss );
            }                
        }

        void endBoss()
        {
            m_owner.m_manager.EndCurrentLevel( 9, false );
            ended = true;
        }
    }
}
