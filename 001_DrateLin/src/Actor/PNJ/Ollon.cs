/*
 * Drives a non-player character whose behaviour follows m_state. While ASKING it loops an idle map
 * animation with an occasional sad emote, and while HAPPY it sings. SetHappyFace plays a wake-up
 * sound and the start-chorus animation. update then waits for that animation's last frame before
 * running playEndTransformScript and switching to the chorus loop. After that, update counts down
 * emoteTimer and hands off to playEmote or playSadEmote according to the state. Both emote methods
 * act only on the last frame of the current animation, so every switch waits for a loop to finish.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
using NorleZa;

namespace DrateLin.Actor.PNJ
{
    class Ollon : gamePnj
    {
        public Ollon(pnj po, LevelContainer l) : base(po,l)
        {
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }

        public override void intialise()
        {

            base.intialise();

            // The centre is the primitive's midpoint with 80 taken off Y.
            setCenterPosition(new Vector2(GetPrimitive().X + GetPrimitive().Width / 2,GetPrimitive().Y + GetPrimitive().Height / 2 - 80));

            // Any state other than ASKING skips the transformation: the character starts straight
            // in the chorus loop and runs the end script at once.
            if (m_state == PNJState.ASKING) setAnimation("classic_static_map", true);
            else {setAnimation("classic_chorus", true); playEndTransformScript(); }

        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            if(m_apm.GetCurrentAnimationName().CompareTo("classic_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playEndTransformScript();
                    setAnimation("classic_chorus",true);
                }
            }

            // emoteTimer counts down in milliseconds in every state, and in this class only
            // playSadEmote reads it.
            emoteTimer -= dt.ElapsedGameTime.Milliseconds;

            if(m_state == PNJState.HAPPY)
            {
                playEmote();
            }
            if (m_state == PNJState.ASKING)
            {
                playSadEmote();
            }
        }

        public override void playEmote()
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static") == 0)
            {
                // Singing restarts from the static loop only while singTime is positive, and the
                // song handle is kept so the chorus branch can stop it.
                if (m_apm.IsLastFrame && singTime > 0)
                {
                    setAnimation("classic_chorus", true);
                    song = AudioEngine.PlayFx("PNJs", "Ollon_song", false);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    if (singTime > 0)
                    {
                        setAnimation("classic_chorus", true);
                    }
                    else
                    {
                        // Once singTime has run out, the chorus ends at the close of its current
                        // loop and the song is stopped.
                        setAnimation("classic_static", true);
                        AudioEngine.StopFx(song);
                    }
                    
                }
            }
        }

        public override void playSadEmote()
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_map") == 0)
            {
                // Setting the timer to 50000 here keeps the emote from restarting, and finishing
                // the emote resets it to 5000. The next emote therefore starts on the first idle
                // last frame after about five seconds.
                if (m_apm.IsLastFrame && emoteTimer < 0)
                {
                    setAnimation("classic_emote_map", true);
                    emoteTimer = 50000;
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo("classic_emote_map") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    setAnimation("classic_static_map", true);
                    emoteTimer = 5000;
                }
            }
        }

        public override void SetHappyFace()
        {
            base.SetHappyFace();
            setAnimation("classic_start_chorus", true);
            AudioEngine.PlayFx("PNJs", "Ollon_wake_up", false);
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
    }
}
