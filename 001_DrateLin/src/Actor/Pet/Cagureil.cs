/*
 * A pet that idles on the map until the Flyn player sings to it, then joins in a chorus. While a
 * colliding Flyn holds the special jump down, each update adds 16 to m_singTime, and past
 * Constants.singTime the pet wakes up. stateMachineUpdate then moves between idle, wake-up, chorus
 * start, chorus loop and chorus end, acting on each animation's last frame and checking again
 * whether the special jump is held. Off screen the song is stopped and no update runs.
 */
using System;
using DrateLin.Engine;
using ScaleformNet;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using DrateLin.Actor.Players;

namespace DrateLin.Actor.Pet
{
    class Cagureil : pet
    {
        public Cagureil(petEditor po, LevelContainer l)
            : base(po, l)
        {
            po.m_canMove = false;
            // Every animation name is this prefix plus a state name.
            prefix = "classic_";
            hudVignetteName = 4;
        }

        public override void intialise()
        {
            base.intialise();
            // The vertical center is Y minus half the height, while X adds half the width.
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
        }

        public void OnCollideUpdate()
        {
            if (m_collidingObj is Flyn)
            {
                if ((m_collidingObj as Flyn).SpecialJumpDown() == true)
                {
                    // A fixed 16 per update rather than elapsed time, so the wake-up delay depends
                    // on the frame count.
                    m_singTime += 16;
                }
            }
        }

        public override void OnCollide(GameObject obj)
        {
            base.OnCollide(obj);
        }
        public override void update(GameTime dt)
        {
            // Outside the frustum base.update and the state machine are skipped as well, so
            // nothing here advances until the pet is seen again.
            if (m_isInFrustrum == false)
            {
                StopSound("Cagureuil_song");
            }
            else
            {
                visionUpdate();

                if (m_collidingObj != null)
                {
                    OnCollideUpdate();
                }

                base.update(dt);
                stateMachineUpdate();
            }
        }
        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }

        private void stateMachineUpdate()
        {
            bool isFlyn = LevelLoader.getPlayer() is Flyn;

            // Idle covers both the plain and emote loops; enough singing wakes the pet and
            // returns, skipping the checks below for this update.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map") == 0 ||
                m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                if (m_singTime > Constants.singTime)
                {
                    AudioEngine.PlayFx("Familiers", "Cagureuil_wake_up", false);
                    m_apm.SetAnimation(prefix + "wake_up", true);
                    firstSing();
                    return;
                }
                else if (m_apm.IsLastFrame)
                {
                    // At the end of each idle loop an emote may be chosen at random, but never
                    // twice in a row.
                    if (FlynTools.RandomBetween(0, 7) < 2 &&
                        m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") != 0)
                    {
                        playSound("Familiers", "Cagureuil_map_emote");
                        m_apm.SetAnimation(prefix + "static_map_emote", true);
                    }
                    else
                    {
                        m_apm.SetAnimation(prefix + "static_map", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_chorus") == 0)
            {
                if (m_apm.IsLastFrame == true)
                {
                    // The chorus repeats only while Flyn stays in contact holding the special
                    // jump; otherwise the song stops and the end animation plays.
                    if (LevelLoader.getPlayer().SpecialJumpDown() == true && m_PlayerColliding == true && isFlyn == true)
                    {
                        m_apm.SetAnimation(prefix + "static_chorus", true);
                    }
                    else
                    {
                        StopSound("Cagureuil_song");
                        playSound("Familiers", "Cagureuil_end_chorus");
                        m_apm.SetAnimation(prefix + "static_end_chorus", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0)
            {
                if (m_apm.IsLastFrame == true)
                {
                    // Starting a chorus from idle needs contact, unlike wake_up below, which needs
                    // only the held jump.
                    if (LevelLoader.getPlayer().SpecialJumpDown() == true && isFlyn == true && m_PlayerColliding == true)
                    {
                        playSound("Familiers", "Cagureuil_start_chorus");
                        m_apm.SetAnimation(prefix + "static_start_chorus", true);
                    }
                    else
                    {
                        m_apm.SetAnimation(prefix + "static", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "wake_up") == 0)
            {
                if (m_apm.IsLastFrame == true)
                {
                    if (LevelLoader.getPlayer().SpecialJumpDown() == true && isFlyn == true)
                    {
                        playSound("Familiers", "Cagureuil_start_chorus");
                        m_apm.SetAnimation(prefix + "static_start_chorus", true);
                    }
                    else
                    {
                        m_apm.SetAnimation(prefix + "static", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_end_chorus") == 0)
            {
                if (m_apm.IsLastFrame == true)
                {
                    m_apm.SetAnimation(prefix + "static", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame == true)
                {
                    // The song loop starts with the chorus and is stopped when the chorus ends or
                    // the pet leaves the screen.
                    playSound("Familiers", "Cagureuil_song");
                    m_apm.SetAnimation(prefix + "static_chorus", true);
                }
            }
        }
    }
}
