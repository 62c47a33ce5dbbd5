/*
 * Runs a non-player character whose behaviour is driven by the name of its current animation
 * rather than by a separate state field. In the ASKING state it idles on the map animation and
 * plays an occasional sad emote. SetHappyFace starts the chorus start animation, and update moves
 * it to the static chorus and runs the end-transform script once that animation's last frame is
 * reached. In the HAPPY state playEmote loops the chorus and its song while singTime stays
 * positive, and emoteTimer is counted down by each update's elapsed milliseconds to space the
 * emotes.
 */
using System;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Actor.Players;

using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.PNJ
{
    class AstralZ : gamePnj
    {
        public AstralZ(pnj po, LevelContainer l)
            : base(po, l)
        {
            // Every instance starts asking; intialise reads this to pick the map idle or the
            // chorus idle.
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }

        public override void intialise()
        {
            base.intialise();

            // Centres the sprite horizontally on the editor primitive and 115 units below its
            // vertical centre, e.g. a primitive at Y 0 with height 100 gives a centre Y of 165.
            setCenterPosition(new Microsoft.Xna.Framework.Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height / 2 + 115));

            if (m_state == PNJState.ASKING)
                setAnimation("classic_static_map", true);
            else
            {
                // Any other state at load skips the transformation animation and applies its end
                // script at once.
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
                    setAnimation("classic_static_chorus", true);
                }
            }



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

        public override void playDeath()
        {
            playSound("Pnjs", "AstralZ_death");
            base.playDeath();
        }

        public override void playEmote()
        {

            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_chorus") == 0)
            {
                // Singing starts only when the idle loop finishes, so the song begins on a loop
                // boundary.
                if (m_apm.IsLastFrame && singTime > 0)
                {
                    playSound("PNJs", "AstralZ_song");
                    setAnimation("classic_chorus", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // At each chorus loop end this decides between singing again and stopping the
                    // song to fall back to the static chorus.
                    if (singTime > 0)
                    {
                        setAnimation("classic_chorus", true);
                    }
                    else
                    {
                        StopSound("AstralZ_song");
                        setAnimation("classic_static_chorus", true);
                    }
                }
            }
        }

        public override void playSadEmote()
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_map") == 0)
            {
                // The 50000 is replaced by 5000 when the emote ends, so the wait before the next
                // emote is measured from the emote's end.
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
            
            AudioEngine.PlayFx("PNJs", "AstralZ_wakeup", false);
            AudioEngine.StopMusic();
        }



        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
    }
}
