/*
 * Runs a non-player character from an asking phase to a singing phase, driven by m_state and the
 * current animation name. While ASKING it loops classic_map. SetHappyFace switches to HAPPY and
 * plays classic_start_chorus; on that animation's last frame, update runs the end-transform
 * script, starts the song and moves to classic_static_chorus. EmoteMethode then alternates
 * classic_static_chorus and classic_chorus, starting the song with each chorus and stopping it at
 * the chorus's last frame.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
namespace DrateLin.Actor.PNJ
{
    class Popaf : gamePnj
    {        
        public Popaf( pnj po, LevelContainer l ) :
            base( po, l )
        {
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }

        public override void intialise()
        {
            base.intialise();
            // The center is the primitive's center shifted by 155 on Y. For example, X 100, Y 200,
            // Width 40 and Height 60 give (120, 385).
            setCenterPosition(new Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height/2+155));
            // Any state other than ASKING starts directly in the idle chorus and replays the
            // end-transform script, skipping the wake-up animation.
            if(m_state == PNJState.ASKING)
                setAnimation("classic_map", true);
            else
            {
				setAnimation("classic_static_chorus", true);
				playEndTransformScript();
            }
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playEndTransformScript();
                    playSound("PNJs", "Popaf_song");
                    setAnimation("classic_static_chorus", true);
                }
            }

            if (m_state == PNJState.HAPPY)
            {
                // HAPPY while classic_map still plays starts the wake-up through SetHappyFace.
                // After that the animation name differs, so EmoteMethode runs instead.
                if (m_apm.GetCurrentAnimationName().CompareTo("classic_map") == 0)
                {
                    SetHappyFace();
                }
                else
                {
                    EmoteMethode(dt);
                }
            }
        }

        void EmoteMethode(GameTime dt)
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_chorus") == 0)
            {
                // A new chorus starts only at the end of an idle cycle, and only while singTime is
                // positive.
                if (m_apm.IsLastFrame && singTime > 0)
                {
                    playSound("PNJs", "Popaf_song");
                    setAnimation("classic_chorus", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0)
            {
                if (m_apm.IsLastFrame )
                {
                    StopSound("Popaf_song");
                    setAnimation("classic_static_chorus", true);
                }
            }
        }

        public override void playDeath()
        {
            playSound("PNJs", "Popaf_death");
            base.playDeath();
        }

        public override void SetHappyFace()
        {            
            // Setting HAPPY sends later updates through the HAPPY branch. EmoteMethode ignores
            // classic_start_chorus until update swaps it for classic_static_chorus.
            m_state = PNJState.HAPPY;            
            setAnimation("classic_start_chorus", true);
            AudioEngine.PlayFx("PNJs", "Popaf_wake_up", false);
            AudioEngine.StopMusic();
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);        
        }
    }
}
