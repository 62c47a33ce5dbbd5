/*
 * Drives a non-player character whose animation depends on its state. While asking, it idles on a
 * map pose and plays an emote on a timer. Once made happy, it runs a start-chorus transition and
 * then switches between a static pose and a looping, sung chorus. Each frame, update checks which
 * animation has reached its last frame to choose the next one.
 */
using System;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;

namespace DrateLin.Actor.PNJ
{
    class Plincty : gamePnj
    {
        public Plincty(pnj po, LevelContainer l)
            : base(po,l)
        {
            // Every instance starts in the asking state, so intialise picks the map pose unless
            // the state has changed before it runs.
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }
        public override void intialise()
        {
            base.intialise();
            // Centres the character horizontally on its primitive, 180 units below the primitive's
            // vertical middle.
            setCenterPosition(new Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height / 2 + 180));
            if(m_state == PNJState.ASKING)
                setAnimation("classic_static_map",true);
            else
            {
                // A character that is no longer asking goes straight to the chorus pose and runs
                // the end-of-transform script, skipping the start-chorus transition.
                setAnimation("classic_static_chorus",true);
                playEndTransformScript();
            }
        }
        public override void update(GameTime dt)
        {
            base.update(dt);
            // Ends the transition started by SetHappyFace: on its last frame the end-of-transform
            // script runs and the static pose takes over.
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playEndTransformScript();
                    setAnimation("classic_static", true);
                }
            }
            // Counts down in milliseconds every frame whatever the state; only playSadEmote reads
            // it.
            emoteTimer -= dt.ElapsedGameTime.Milliseconds;
            if (m_state == PNJState.HAPPY)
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
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    setAnimation("classic_chorus", true);
                    playSound("PNJs", "Plincty_chorus");
                    playSound("PNJs", "Plincty_song");
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static") == 0)
            {
                // From the static pose the chorus restarts only while singTime is positive.
                if (m_apm.IsLastFrame && singTime>0)
                {
                    setAnimation("classic_chorus", true);
                    playSound("PNJs", "Plincty_chorus");
                    playSound("PNJs", "Plincty_song");
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // The chorus loops with its chorus sound while singTime stays positive;
                    // otherwise it returns to the static pose and the song sound is stopped.
                    if(singTime>0)
                    {
                        setAnimation("classic_chorus", true);
                        playSound("PNJs", "Plincty_chorus");
                    }else
                    {
                        setAnimation("classic_static", true);
                        StopSound("Plincty_song");
                    }
                }
            }
        }
        public override void playSadEmote()
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_map") == 0)
            {
                if (m_apm.IsLastFrame && emoteTimer<0)
                {
                    setAnimation("classic_emote_map", true);
                    // Set high while the emote plays and reset to 5000 when it ends, so the next
                    // emote waits for about 5 seconds of updates after the previous one finished.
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
            // update watches this animation and switches to the static pose when it reaches its
            // last frame.
            setAnimation("classic_start_chorus", true);
            playSound("PNJs", "Plincty_wake_up");
        }
        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
    }
}
