/*
 * Ends the dyer challenge once. It sets the ChallengeEnded global flag and marks the level
 * challenge as succeeded. Unless the PNJKilled flag is 1, it then sends the dyer into a fall or
 * eject state. After 1900 ms it runs part2, which gives every PNJ a happy face, saves each by name
 * and marks the script ended.
 */
using System;
using DrateLin.Actor.PNJ;
using DrateLin.Actor.Gameobject;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptChallengeEnded : BaseScript
    {
        public override void Start()
        {
            // A second run finds the flag at 1 and does nothing, so these effects happen only
            // once.
            if (m_owner.m_manager.GetGlobalVariable("ChallengeEnded") == 1)
            {
                return;
            }

            m_owner.m_manager.SetGlobalVariable("ChallengeEnded", 1);

            m_owner.m_manager.Game.LevelContainer.challengeSucces = true;
            
            // Does the player killed the PNJ
            if (m_owner.m_manager.GetGlobalVariable("PNJKilled") == 1)
            {
                // With the PNJ killed the script stops here, so the dyer is not moved and part2 is
                // not scheduled.
                return;
            }

            Vector2 ejectForce = Vector2.Zero;

            // args[2] and args[3] give the eject force, and with fewer than four args it stays
            // zero. Unparsable values become 0, e.g. "12" and "abc" give (12, 0).
            if(args.Length > 3)
            {
                int x=0;
                int y=0;

                Int32.TryParse(args[2], out x);
                Int32.TryParse(args[3], out y);

                ejectForce = new Vector2(x,y);
            }


            DyerChallenge dyerChallenge = m_owner.m_manager.GetObjectByName("dyer") as DyerChallenge;
            if(dyerChallenge!=null)
            {
                dyerChallenge.m_ejectForce = ejectForce;

                if(args.Length>1)
                {
                    if(!String.IsNullOrEmpty(args[1]))
                    {
                        // Only the exact text "fall" picks the FALL state; anything else, or no
                        // args[1], ejects.
                        if(args[1].CompareTo("fall")==0)
                        {
                            dyerChallenge.forceChangeState(dyerChallengeStat.FALL);
                            Sleep(1900,part2);
                            return;
                        }
                    }
                }

                dyerChallenge.forceChangeState(dyerChallengeStat.EJECT);
            }
            // Also reached when no dyer object exists, so part2 still runs.
            Sleep(1900, part2); 
        }

        public void part2()
        { 
            foreach (gamePnj  pnj in  m_owner.m_manager.GetPNJs()) 
            {
                pnj.SetHappyFace();
                m_owner.m_manager.savePnj(((Selectable)pnj.po).name);
            }

            ended = true; 
        }
    }
}
