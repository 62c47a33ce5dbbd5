/*
 * Sets a music parameter from args[1] and args[2], both passed as strings.
 */
using System.Windows.Forms;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using DrateLin;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptMusicParameter : BaseScript
    {        
        public override void Start()
        {
            // With fewer than three args, Start returns and ended stays false.
            if (args.Length < 3)
                return;

            m_owner.m_manager.setMusicParameter(args[1], args[2]);
            ended = true;
        }
    }
}
