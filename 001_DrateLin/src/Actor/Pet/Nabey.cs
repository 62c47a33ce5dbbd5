/*
 * This file defines Class Nabey
 * 
 * It is in charge of Nabey movement and behaviours when pet.
 */
using System;

using DrateLin.Engine;
using DrateLin.Actor.Players;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
namespace DrateLin.Actor.Pet
{
    /// <summary>
    /// Pet that idles on the map and starts singing once the colliding Flyn has held special jump
    /// long enough; every state change is driven by the current animation name plus whether it has
    /// reached its last frame.
    /// </summary>
    internal class Nabey : pet
    {
        /// <summary>
        /// defaut constructor
        /// </summary>
        /// <param name="po"></param>
        /// <param name="l"></param>
        public Nabey(petEditor po, LevelContainer l)
            : base(po, l)
        {
            
            po.m_canMove = false;
            // Every animation name below is built as prefix plus a suffix, for example
            // "classic_map_static", so changing the prefix switches the whole animation set.
            prefix = "classic_";
            hudVignetteName = 2;

        }
        public override void intialise()
        {
            base.intialise();
            // Centers the pet horizontally on the editor primitive and lifts it above the
            // primitive's top; for X=100, Width=40, Y=200, Height=60 the center becomes (120,
            // 137).
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2,
                                                po.primitive.Y - po.primitive.Height /2-33));
            // Starts the idle loop that update's first branch recognises by name.
            m_apm.SetAnimation(prefix+"map_static", true);
            
        }

        /// <summary>
        /// Adds 16 to the sing time on each call while the colliding object is a Flyn holding
        /// special jump; update compares the total with Constants.singTime to wake the pet.
        /// </summary>
        public void OnCollideUpdate()
        {
            Flyn tmp = m_collidingObj as Flyn;

            if (tmp != null)
            {
                if (tmp.SpecialJumpDown())
                    m_singTime += 16;
            }
        }

        public override void update(GameTime dt)
        {
      
            // When off screen the song is stopped and the rest of the frame is skipped, including
            // base.update.
            if (!m_isInFrustrum)
            {
                StopSound("Nabey");
                return;
            }

            visionUpdate();

            base.update(dt);
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+"map_static") == 0 ||
                  m_apm.GetCurrentAnimationName().CompareTo(prefix+"map_static_emote") == 0)
            {
                // Waking returns at once, so the emote roll and the later branches wait until the
                // next frame.
                if (m_singTime > Constants.singTime)
                {
                    playSound("Familiers", "Nabey");
                    m_apm.SetAnimation(prefix+"wake_up", true);
                    firstSing();
                    return;
                }

                if (m_apm.IsLastFrame)
                {
                    // At the end of each idle loop an emote is picked at random, but never twice
                    // in a row; otherwise the plain idle loop restarts.
                    if (FlynTools.RandomBetween(0, 7) < 2 && m_apm.GetCurrentAnimationName().CompareTo(prefix+"map_static_emote") != 0)
                    {
                        m_apm.SetAnimation(prefix+"map_static_emote", true);
                        playSound("Familiers", "Nabey_emote_map");

                    }
                    else
                        m_apm.SetAnimation(prefix+"map_static", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0 ||
                m_apm.GetCurrentAnimationName().CompareTo(prefix+"static_fly") == 0)
            {
                // At the end of each chorus or hover loop, the chorus repeats while the colliding
                // Flyn still holds special jump; otherwise the pet drops to hovering, the song
                // stops and the sing time restarts from zero. If the colliding object is not a
                // Flyn, the animation is left unchanged.
                if (m_apm.IsLastFrame)
                {
                    Flyn player = m_collidingObj as Flyn;
                    if (player != null)
                    {
                        if (!player.SpecialJumpDown())
                        {
                            m_apm.SetAnimation(prefix + "static_fly", false);
                            StopSound("Nabey");
                            m_singTime = 0;
                        }
                        else
                        {
                            m_apm.SetAnimation(prefix + "chorus", false);
                            playSound("Familiers", "Nabey");
                        }
                    }
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "wake_up") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "chorus", true);
                }
            }

            // Sing time is added after the animation checks, so the wake test sees the total from
            // earlier frames.
            if (m_PlayerColliding)
            {
                OnCollideUpdate();
            }
        }
    }
}
