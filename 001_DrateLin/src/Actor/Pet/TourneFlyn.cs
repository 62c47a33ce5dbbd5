/*
 * Implements a pet that works like Grolline but uses tourneflyn_ animations and starts in the blue
 * vision layer. Sing time grows by 16 per update while the player is colliding, the colliding
 * object is a Flyn and its special jump is down. Past Constants.singTime, the idle map animation
 * moves to start_chorus with a speaking sound, and then to chorus. On its last frame, chorus
 * repeats while the hold lasts and otherwise falls back to static_chorus. While off screen, update
 * returns at once and stops no sound.
 */
using System;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using DrateLin.Actor.Players;

namespace DrateLin.Actor.Pet
{
    class TourneFlyn : pet
    {
        public TourneFlyn(petEditor po, LevelContainer l)
            : base(po, l)
        {
            this.po.m_canMove = false;
            prefix = "classic_";
            lastVision = ToMapEditor.Selectable.Vision_Layer.BLUE;
            hudVignetteName = 1;
        }

        public override void intialise()
        {
            base.intialise();

            setCenterPosition(new Vector2(this.po.primitive.X + this.po.primitive.Width / 2, this.po.primitive.Y - this.po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "tourneflyn_static_map", true);
        }

        public void OnCollideUpdate()
        {
            Flyn cObj = m_collidingObj as Flyn;
            if (cObj != null)
            {
                if (cObj.SpecialJumpDown())
                {
                    m_singTime += 16f;
                }
            }
        }

        public override void update(GameTime dt)
        {
            if (!m_isInFrustrum) return;

            // This is read before base.update, so it reflects the player as the frame starts.
            bool playerIsFlyn = LevelLoader.getPlayer() is Flyn;

            visionUpdate();
           
            base.update(dt);

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "tourneflyn_static_map") == 0 ||
                m_apm.GetCurrentAnimationName().CompareTo(prefix + "tourneflyn_static_map_emote") == 0)
            {
                // firstSing runs once per threshold crossing, and the return skips the chorus
                // blocks this frame.
                if (m_singTime > Constants.singTime)
                {
                    AudioEngine.PlayFx("PNJs", "Flower_speak", false);
                    m_apm.SetAnimation(prefix + "tourneflyn_start_chorus", true);
                    this.firstSing();
                    return;
                }
                else
                {
                    if (m_apm.IsLastFrame)
                    {
                        // An emote never follows an emote, because the last frame of an emote
                        // always resets to tourneflyn_static_map.
                        if (FlynTools.RandomBetween(0, 7) < 2 &&
                            m_apm.GetCurrentAnimationName().CompareTo(prefix + "tourneflyn_static_map_emote") != 0)
                        {
                            m_apm.SetAnimation(prefix + "tourneflyn_static_map_emote", true);
                            playSound("Familiers", "Tourneflyn_emote_map");
                        }
                        else
                            m_apm.SetAnimation(prefix + "tourneflyn_static_map", true);
                    }
                }
            }

            // In C#, && binds tighter than ||. So tourneflyn_chorus is checked on every update,
            // but tourneflyn_static_chorus is checked only while the player is colliding.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "tourneflyn_chorus") == 0 || m_apm.GetCurrentAnimationName().CompareTo(prefix + "tourneflyn_static_chorus") == 0 && m_PlayerColliding)
            {
                if (m_apm.IsLastFrame)
                {
                    if (LevelLoader.getPlayer().SpecialJumpDown() && m_PlayerColliding && playerIsFlyn)
                    {
                        m_apm.SetAnimation(prefix + "tourneflyn_chorus", true);
                        AudioEngine.PlayFx("PNJs", "Flower_speak", false);
                    }
                    else
                    {
                        m_apm.SetAnimation(prefix + "tourneflyn_static_chorus", true);
                    }
                }
            }


            // Unlike in Grolline, the gate here is m_PlayerColliding, and it runs after the chorus
            // check. Sing time gained now is first seen on the next update.
            if (m_PlayerColliding)
            {
                OnCollideUpdate();
            }


            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "tourneflyn_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "tourneflyn_chorus", true);
                }
            }

            // On the last frame of tourneflyn_end_chorus, the pet returns to tourneflyn_static and
            // clears its sing counter.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "tourneflyn_end_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "tourneflyn_static", true);
                    m_singTime = 0;
                }
            }
        }
    }
}
