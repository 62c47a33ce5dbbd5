/*
 * Runs a stationary pet that sings while the player character holds a special jump against it.
 * Collision adds to m_singTime on each update, and once that passes Constants.singTime the idle
 * state starts the chorus. stateMachineUpdate is a chain of independent checks on the current
 * animation name that move idle, chorus start, chorus, chorus end and static into each other on
 * last frames. update only does any of this while the pet is in the frustum; off-screen it just
 * stops the song.
 */
using System;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Actor.Pet;
using DrateLin.Actor.Players;

using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Pet
{
    class Sac : pet
    {
        public Sac(petEditor po, LevelContainer l)
            : base(po, l)
        {
            po.m_canMove = false;
            prefix = "classic_";
            hudVignetteName = 14;
        }

        public override void intialise()
        {
            base.intialise();
            // Places the centre half the primitive's height above its Y; e.g. Y 200 with height 60
            // gives a centre Y of 170.
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
        }

        public void OnCollideUpdate()
        {
            Flyn player = m_collidingObj as Flyn;
            if (player != null)
            {
                if (player.SpecialJumpDown())
                {
                    // Added once per update while held, so the total grows with the number of
                    // frames the player keeps the jump held while colliding.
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
            // Out of view the song is stopped and vision, collision handling, base.update and the
            // state machine are all skipped.
            if (!m_isInFrustrum)
            {
                StopSound("Sac_song");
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
            // True only when the current player is a Flyn; the chorus and static states check it
            // so other players cannot keep or restart the song.
            bool isOldPlayer = LevelLoader.getPlayer() is Flyn;
            //state Idle
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix +"static_map") == 0 ||
                m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                // Crossing the threshold jumps straight to chorus_start and returns, so no other
                // state check runs in this update.
                if (m_singTime > Constants.singTime)
                {
                    AudioEngine.PlayFx("Familiers", "Sac_wake_up", false);
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                    firstSing();
                    return;
                }
                else
                {
                    if (m_apm.IsLastFrame)
                    {
                        // Picks the emote when a random draw between 0 and 7 is below 2, and never
                        // twice in a row, because the emote's end falls back to the plain idle
                        // loop.
                        if ((FlynTools.RandomBetween(0, 7)) < 2 && m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") != 0)
                        {
                            playSound("Familiers", "Sac_map_emote");
                            m_apm.SetAnimation(prefix + "static_map_emote", true);
                        }
                        else
                        {
                            m_apm.SetAnimation(prefix + "static_map", true);
                        }
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // The chorus repeats only while all three conditions hold at the loop end;
                    // letting go of the jump or moving away ends the song.
                    if (LevelLoader.getPlayer().SpecialJumpDown() && isOldPlayer && m_PlayerColliding)
                    {
                        m_apm.SetAnimation(prefix + "chorus", true);
                    }
                    else
                    {
                        StopSound("Sac_song");
                        m_apm.SetAnimation(prefix + "chorus_end", true);
                    }
                }
            }

            //state Start_chorus
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Sac_start_chorus");
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                }
            }

            //state Chorus_start
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+ "chorus_start") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Sac_song");
                    m_apm.SetAnimation(prefix+"chorus", true);
                }
            }

            //State chorus end
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_end") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "static", true);
                    // The accumulated sing time is cleared only after the end animation finishes.
                    m_singTime = 0;
                }

            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0)
            {
                // From here a special jump restarts singing without the threshold or a collision
                // check, as long as the player is a Flyn.
                if (m_apm.IsLastFrame && LevelLoader.getPlayer().SpecialJumpDown() && isOldPlayer)
                {
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                    m_singTime = 0;
                }
            }
        }
    }
}
