/*
 * Runs a non-player character that idles on a map animation until made happy, then transforms and
 * sings. update splits on m_state: outside HAPPY it counts down emoteTimer and, on each
 * animation's last frame, plays a timed map emote or finishes the transformation. In HAPPY it
 * hands off to EmoteMethode, which drives the static chorus and chorus loop while singTime is
 * positive. SetHappyFace sets the state, plays the wake-up sound and starts the chorus start
 * animation itself instead of calling the base method.
 */
using System;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Actor.Players;

using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.PNJ
{
    class Ylona : gamePnj
    {
        public Ylona(pnj po, LevelContainer l)
            : base(po, l)
        {
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }

        public override void intialise()
        {
            base.intialise();

            // The centre sits 180 units below the primitive's vertical centre.
            setCenterPosition(new Microsoft.Xna.Framework.Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height / 2 + 180));

            setAnimation("classic_map", true);
        }


        public override void update(GameTime dt)
        {
            base.update(dt);
            if (m_state == PNJState.HAPPY)
            {
                // A HAPPY character still on the map animation is switched to the chorus start
                // first; EmoteMethode only runs from the next update.
                if (m_apm.GetCurrentAnimationName().CompareTo("classic_map") == 0)
                {
                    setAnimation("classic_start_chorus", true);
                }
                else
                {
                    EmoteMethode(dt);
                }
            }
            else
            {
                emoteTimer -= dt.ElapsedGameTime.Milliseconds;

                if (m_apm.IsLastFrame)
                {
                    
                    // The name is read once, so at most one branch below fires per update even
                    // after setAnimation changes the animation.
                    string animName = m_apm.GetCurrentAnimationName();
                    if (animName.CompareTo("classic_start_chorus") == 0)
                    {
                        playEndTransformScript();
                        setAnimation("classic_static_chorus", true);
                    }
                    if (animName.CompareTo("classic_map") == 0)
                    {
                        if (emoteTimer < 0)
                        {
                            // Reset when the emote starts, so the next one waits until 5000 ms
                            // have passed from this moment and a map loop then ends.
                            emoteTimer = 5000;
                            setAnimation("classic_map_emote", true);
                            playSound("PNJs", "Ylona_emote_map");
                        }
                    }
                    if (animName.CompareTo("classic_map_emote") == 0)
                    {
                        setAnimation("classic_map", true);
                    }
                }
            }
        }

        private void EmoteMethode(GameTime dt)
        {

            emoteTimer -= dt.ElapsedGameTime.Milliseconds;
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playEndTransformScript();
                    setAnimation("classic_static_chorus", true);
                }
            }

            // Unlike update, each check here reads the current animation again, so an animation
            // set by one branch is what the next branch tests.
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {

                    if (singTime > 0)
                    {
                        playSound("PNJs", "Ylona_song");
                        setAnimation("classic_chorus", true);
                    }

                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {

                    // While singTime is positive nothing changes and the chorus stays current;
                    // once it is zero or below, the song stops, the static chorus returns and the
                    // timer restarts at 5000.
                    if (singTime > 0)
                    { }
                    else
                    {
                        setAnimation("classic_static_chorus", true);
                        StopSound("Ylona_song");
                        emoteTimer = 5000;
                    }

                }
            }
        }


        public override void playDeath()
        {
            playSound("PNJs", "Ylona_death");
            
            base.playDeath();
        }

        public override void SetHappyFace()
        {
            m_state = PNJState.HAPPY;
            AudioEngine.PlayFx("PNJs", "Ylona_wake_up", false);
            setAnimation("classic_start_chorus", true);
            AudioEngine.StopMusic();
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
    }
}
