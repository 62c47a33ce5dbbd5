/*
 * A non-player character that sits in an idle animation until it is made happy. It then plays a
 * start-chorus animation followed by a repeating chorus with its song. update drives each
 * transition by checking the current animation name and whether its last frame is showing.
 * SetHappyFace starts the sequence directly, plays a wake-up sound and stops the music. The
 * character starts in the ASKING state with flipping disabled.
 */
using System;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using DrateLin.Engine.Physic;
using DrateLin.Actor.Pet;

namespace DrateLin.Actor.PNJ
{
    class Safaway : gamePnj
    {
        public Safaway(pnj po, LevelContainer l)
            : base(po,  l)
        {
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }

        public override void intialise()
        {
            base.intialise();
            // The centre is the primitive's middle with 150 added on Y.
            setCenterPosition(new Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height / 2 + 150));
            setAnimation("classic_static_map", true);
        }

        
        public override void update(GameTime dt)
        {
            base.update(dt);

            // When the start chorus reaches its last frame, the transform script runs, the song
            // starts and the chorus begins.
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playEndTransformScript();
                    playSound("PNJs", "Safaway_song");
                    setAnimation("classic_chorus", true);
                }
            }


            if ((m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0))
            {
                if (m_apm.IsLastFrame)
                {
                    // At the end of each chorus the song and emitters stop. The song restarts only
                    // while singTime is positive.
                    StopSound("Safaway_song");
                    stopAllEmitters();
                    if (singTime > 0)
                        playSound("PNJs", "Safaway_song");
                }
            }

            // A happy character still on the idle map animation is moved into the start chorus.
            if (m_state == PNJState.HAPPY)
            {
                if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_map") == 0)
                {
                    setAnimation("classic_static_start_chorus", true);
                }
            }
        }

        void EmoteMethode(GameTime dt)
        {
            // emoteTimer counts down in milliseconds. When classic_static_chorus reaches its last
            // frame with the timer below zero, the chorus plays and the timer is set to 50000.
            // Each chorus end switches to classic_static_start_chorus and sets the timer to 5000.
            emoteTimer -= dt.ElapsedGameTime.Milliseconds;

            if ((m_apm.GetCurrentAnimationName().CompareTo("classic_static_chorus") == 0))
            {
                if (m_apm.IsLastFrame && emoteTimer < 0)
                {
                    setAnimation("classic_chorus", true);
                    emoteTimer = 50000;
                }
            }

            if ((m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0))
            {
                if (m_apm.IsLastFrame)
                {
                    setAnimation("classic_static_start_chorus", true);
                    emoteTimer = 5000;
                }
            }
        }

        public override void SetHappyFace()
        {
            base.SetHappyFace();
            setAnimation("classic_static_start_chorus", true);
            AudioEngine.PlayFx("PNJs", "safaway_wake_up", false);
            AudioEngine.StopMusic();
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
            
        }

    }
}
