/*
 * Implements a pet that sings when a Flyn player holds the special jump against it. While such a
 * contact lasts, m_singTime grows by 16 on each update. Once it passes Constants.singTime, the
 * idle map animation gives way to a chorus sequence. stateMachineUpdate reads the current
 * animation name and moves to the next one on its last frame: start_chorus, then chorus_start,
 * then chorus, which loops while the jump is held, then chorus_end, then static. From static, a
 * new hold goes straight back to chorus_start. While off screen, the pet stops its song and does
 * no other work.
 */
using System;
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework;
using DrateLin.Actor.Players;

namespace DrateLin.Actor.Pet
{
    class Grolline : pet
    {

        public Grolline(petEditor po, LevelContainer l)
            : base(po, l)
        {
            this.po.m_canMove = false;
            prefix = "classic_";
            hudVignetteName = 6;

        }

        public override void intialise()
        {
            base.intialise();

            setCenterPosition(new Vector2(this.po.primitive.X + this.po.primitive.Width / 2, this.po.primitive.Y - this.po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
            SetGfxParams(LevelLoader.Game.RenderManager);
        }

        public void OnCollideUpdate()
        {
            // The cast gives null for any colliding object that is not a Flyn, so other objects
            // never add sing time.
            Flyn cObj = m_collidingObj as Flyn;

            if (cObj != null)
            {
                if (cObj.SpecialJumpDown())
                {
                    // The gain is a fixed 16 per update and does not depend on dt.
                    m_singTime += 16f;
                }
            }
        }

        public override void OnCollide(GameObject obj)
        {
           base.OnCollide(obj);
            
        }

        public override void update(GameTime dt)
        {
            // The song is stopped here, so a chorus does not keep playing after the pet leaves the
            // view.
            if (!m_isInFrustrum)
            {
                StopSound("Grolline_song");
                return;
            }
            
            visionUpdate();

            if (m_collidingObj != null)
            {
                // The sing time is updated before the state machine runs in the same call, so the
                // threshold check sees this frame's gain.
                OnCollideUpdate();
            }

            base.update(dt);
            stateMachineUpdate();
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }

        void stateMachineUpdate()
        {
            // A hold only counts while the player is a Flyn, the pet is touching the player and
            // the special jump is down.
            bool playerIsFlyn = LevelLoader.getPlayer() is Flyn;

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map") == 0||
                m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                // firstSing runs here, and the early return skips the blocks below for this frame.
                if (m_singTime > Constants.singTime)
                {
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    this.firstSing();
                    return;
                }
                else
                {
                    if (m_apm.IsLastFrame)
                    {
                        // An emote never plays twice in a row, because the last frame of an emote
                        // always goes back to static_map.
                        if (FlynTools.RandomBetween(0, 7) < 2 &&
                            m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") != 0)
                        {
                            m_apm.SetAnimation(prefix + "static_map_emote", true);
                            AudioEngine.PlayFx("Familiers", "Grolline_emote_map", false);
                        }
                        else
                            m_apm.SetAnimation(prefix + "static_map", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // The chorus repeats while the hold goes on. Otherwise the song stops and
                    // chorus_end plays.
                    if (LevelLoader.getPlayer().SpecialJumpDown() && m_PlayerColliding && playerIsFlyn)
                    {
                        m_apm.SetAnimation(prefix + "chorus", true);
                    }
                    else
                    {
                        StopSound("Grolline_song");
                        m_apm.SetAnimation(prefix + "chorus_end", true);
                      
                    }
                }
            }

            // These blocks are not exclusive. An animation set by one block is tested by the
            // blocks below it in the same call.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Grolline_start_chorus");
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_start") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Grolline_song");
                    m_apm.SetAnimation(prefix + "chorus", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_end") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // After chorus_end the pet rests in static with the counter cleared, so
                    // another chorus needs a fresh hold.
                    m_apm.SetAnimation(prefix + "static", true);
                    m_singTime = 0;
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0 )
            {
                // From static, a hold skips start_chorus and goes straight to chorus_start with
                // its sound.
                if (m_apm.IsLastFrame && LevelLoader.getPlayer().SpecialJumpDown() && m_PlayerColliding && playerIsFlyn)
                {
                    playSound("Familiers", "Grolline_start_chorus");
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                    m_singTime = 0;
                }
                else
                {
                    m_apm.SetAnimation(prefix + "static", false);
                    
                }
            }
        }
    }
}
