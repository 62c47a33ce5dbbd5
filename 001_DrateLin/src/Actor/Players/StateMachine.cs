/*
 * Chooses which named animation the owning player plays and hands it to m_owner.m_apm, building
 * every name from a vision-dependent prefix ("subtil_" or "classic_") plus a base name. The
 * per-frame entry update() first re-prefixes the current animation when the vision has changed and
 * forces "draft" for three player states. It then either advances a transitional animation to its
 * follow-up once its last frame is reached, or, for the listed steady animations, falls through to
 * updateState. updateState picks by owner type, player state, ground contact and controller input,
 * using updateGroundState, updateStaticState and updateWalkState. The public play and stop methods
 * set a name directly, and update carries the names it recognizes onward.
 */
using System;
using ScaleformNet;
using DrateLin.Controller;
using Microsoft.Xna.Framework;
using System.Linq;
using ToMapEditor.Selectable;
using Physicobject = ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Players
{
    /// <summary>
    /// Keeps one owner and one controller manager for its lifetime, and changes only prefix and
    /// animEnded itself. Every name passed to SetAnimation starts with the current prefix.
    /// </summary>
    public class stateMachine
    {
        /// <summary>
        /// Reset to false at the start of each update call that gets past the null check. Set true
        /// when a transitional animation hands over to its follow-up during that call, and returned
        /// on that path. No method other than update writes it.
        /// </summary>
        public bool animEnded
        {
            get;
            set;
        }
        /// <summary>
        /// Either "subtil_" or "classic_", set by checkPrefix and by update when the vision
        /// changes. Every method prepends it, so it must match the current vision, or the CompareTo
        /// tests against prefix plus a base name will not match the current animation.
        /// </summary>
        public string prefix;
        public Player m_owner;
        public ControlerManager m_controlerManager;

        /// <summary>
        /// Chooses the initial prefix immediately, so m_owner.LevelLoader.GameContext must already
        /// be reachable when this object is built.
        /// </summary>
        public stateMachine(Player owner, ControlerManager cm)
        {
            m_controlerManager = cm;
            m_owner = owner;
            checkPrefix();
        }

        /// <summary>
        /// Only Vision_Subtil yields "subtil_"; every other vision value yields "classic_". Runs at
        /// construction and again in checkpointOutAnim, which refreshes the prefix before choosing
        /// a checkpoint-exit animation.
        /// </summary>
        private void checkPrefix()
        {
            if (m_owner.LevelLoader.GameContext.vision == Vision_Layer.Vision_Subtil)
            {
                prefix = "subtil_";
            }
            else
            {
                prefix = "classic_";
            }
        }
        /// <summary>
        /// Per-frame driver. Returns true if m_apm is null, or if a transitional animation finished
        /// and was replaced during this call. Every other path returns false, including the path
        /// through updateState, which never returns true.
        /// </summary>
        public bool update()
        {
            // Without m_apm nothing can be read or set, so the call ends here and reports true
            // without resetting animEnded.
            if (m_owner.m_apm == null)
                return true;


            animEnded = false;

            // When the vision has changed, the current animation is renamed to the same base name
            // under the new prefix. For example, "classic_walk" becomes "subtil_walk" by dropping
            // the first 8 characters. The current name is assumed to carry the other vision's
            // prefix: 8 characters are stripped when moving to subtil (the length of "classic_")
            // and 7 when moving to classic (the length of "subtil_").
            if (m_owner.LevelLoader.GameContext.OldVision != m_owner.LevelLoader.GameContext.vision)
            {
                string animation = m_owner.m_apm.GetCurrentAnimationName();

                // A name shorter than 9 characters cannot hold "classic_" plus at least one
                // character. The call returns false here before any renaming or state handling,
                // which also keeps Substring(8) from throwing on names shorter than 8.
                if (animation.Length < 9) 
                    return false;

                string animationSuffix;
                if (m_owner.LevelLoader.GameContext.vision == Vision_Layer.Vision_Subtil)
                {
                    animationSuffix = animation.Substring(8);
                    prefix = "subtil_";
                    animation = prefix + animationSuffix;
                }
                else
                {
                    animationSuffix = animation.Substring(7);
                    prefix = "classic_";
                    animation = prefix + animationSuffix;
                }

                // Execution continues after the rename, so the state tests below already use the
                // new prefix and the renamed current animation.
                m_owner.m_apm.SetAnimation(animation, false);

            }

            // ORANGE, YELLOW and RED each force prefix plus "draft" and return false, ahead of
            // every other rule. No transition or input-driven choice runs while the player is in
            // one of these states.
            if (m_owner.po.m_State == Physicobject.PlayerStates.ORANGE)
            {
                m_owner.m_apm.SetAnimation(prefix + "draft", false);
                return false;
            }

            if (m_owner.po.m_State == Physicobject.PlayerStates.YELLOW)
            {
                m_owner.m_apm.SetAnimation(prefix + "draft", false);
                return false;
            }
            if (m_owner.po.m_State == Physicobject.PlayerStates.RED)
            {
                m_owner.m_apm.SetAnimation(prefix + "draft", false);
                return false;
            }
            string current = m_owner.m_apm.GetCurrentAnimationName();
            // Names in this list are steady or input-driven and go to updateState; any other name
            // is treated as transitional and handled by the blocks below. Because a transitional
            // name bypasses updateState, input cannot restart it each frame; it stays until its
            // block swaps it on the last frame or another method replaces it. The blocks are
            // separate ifs, so a name set by one block is seen by the blocks after it in the same
            // call.
            if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide_lateral") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "fall") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "kirby_static") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "stick_static") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "stick_walk") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "hook_static") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "bubbles") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "creeper_static") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "creeper_walk") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings_in") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings_out") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings_in") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings_out") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings") != 0 &&
                m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "bubbles_start") != 0 
                )
            {

                // On the last frame fall_start becomes fall, but the ground test runs afterwards
                // inside the same block and wins. On ground the result is static even if fall was
                // just set, and a grounded player leaves fall_start for static from any frame.
                // Only the last-frame case sets animEnded.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "fall_start") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "fall", true);
                        animEnded = true;
                    }

                    if (m_owner.isOnGround())
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "fall_end") == 0)
                {
                    // fall_end also hands over early when CurrentFrame equals 5, so the landing
                    // can finish before the clip's last frame.
                    if (m_owner.m_apm.IsLastFrame || m_owner.m_apm.CurrentFrame == 5)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }


                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "bubbles_start") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "bubbles", true);
                        animEnded = true;
                    }
                }

                // Plain one-shot pattern used by most blocks here: on the last frame the
                // transitional name is replaced by its steady follow-up, and animEnded marks the
                // hand-over.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "bubbles_end") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }

                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "stick_start") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "stick_static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "stick_end") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }

                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "bubbles") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "call") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "hook_start") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "hook_static", true);
                        animEnded = true;
                    }
                }
                // hook_reverse settles into the same hook_static loop as hook_start.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "hook_reverse") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "hook_static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide_start") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "glide", true);
                        animEnded = true;
                    }
                }
                // These two blocks finish the glide direction changes that updateState starts from
                // the horizontal stick value: going to the lateral glide, or back to the normal
                // glide.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide_go_to_lateral") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "glide_lateral", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide_back_to_glide") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "glide", true);
                        animEnded = true;
                    }
                }
                // glide_end chooses its follow-up from m_owner.m_onGround rather than
                // isOnGround(). Only on the last frame does it also stop the glide particle system
                // started by startGlidAnim and reset the player state to NONE; stopGlidAnim does
                // both of these at once.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide_end") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        if (m_owner.m_onGround)
                        {
                            m_owner.m_apm.SetAnimation(prefix + "static", true);
                        }
                        else
                        {
                            m_owner.m_apm.SetAnimation(prefix + "fall", true);
                        }
                        animEnded = true;
                        m_owner.ParticleManager.forceKillParticle(m_owner.m_glideParticleSystem);
                        m_owner.setState(Physicobject.PlayerStates.NONE);
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "kirby_start") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "kirby_static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "kirby_end") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                // When a jump clip ends, a held glide (GlideDown) starts a glide through
                // startGlidAnim, which also switches the state to FALLING and starts a particle.
                // Otherwise the player goes to fall_start in the air or to static on the ground.
                // The jump2 block repeats the same rule.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "jump1") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        if (m_owner.GlideDown())
                        {
                            startGlidAnim();

                        }
                        else
                        {
                            if (!m_owner.isOnGround())
                            {
                                m_owner.m_apm.SetAnimation(prefix + "fall_start", true);
                            }
                            else
                            {
                                m_owner.m_apm.SetAnimation(prefix + "static", true);
                            }
                        }
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "jump2") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        if (m_owner.GlideDown())
                        {
                            startGlidAnim();

                        }
                        else
                        {
                            if (!m_owner.isOnGround())
                            {
                                m_owner.m_apm.SetAnimation(prefix + "fall_start", true);
                            }
                            else
                            {
                                m_owner.m_apm.SetAnimation(prefix + "static", true);
                            }
                        }
                        animEnded = true;
                    }
                }

                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "check_point_back") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "hit_fly") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "hit_ground") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "creeper_down") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "creeper_up") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                // All three bump directions, and the emote that bumpAnim can choose, return to the
                // kirby_static loop.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "kirby_bump_bas") == 0 ||
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "kirby_bump_droite") == 0 ||
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "kirby_bump_haut") == 0 ||
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "kirby_static_emote") == 0
                    )
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "kirby_static", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "check_point_out") == 0 ||
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "check_point_out_down") == 0 ||
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "check_point_out_up") == 0
                    )
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "static", true);
                        animEnded = true;
                    }
                }
                // pulse_ground_start always continues with pulse_static_0, fixing the id at 0
                // whatever id the pulse methods were given.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "pulse_ground_start") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "pulse_static_0", true);
                        animEnded = true;
                    }
                }
                // Contains is used so every pulse_static_N variant matches. No follow-up is set
                // here: the end is only reported through animEnded, and the name stays unchanged
                // until another call replaces it.
                if (m_owner.m_apm.GetCurrentAnimationName().Contains(prefix + "pulse_static") )
                {
                    if (m_owner.m_apm.IsLastFrame )
                    {
                        animEnded = true;
                    }
                }
                // Only the last character of the current name is carried over as the id, so
                // "subtil_pulse_start_2" becomes "subtil_pulse_stop_2"; an id survives this step
                // intact only when it is one character long. This test leaves out the prefix, so a
                // pulse_start name under either prefix matches.
                if (m_owner.m_apm.GetCurrentAnimationName().Contains("pulse_start"))
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "pulse_stop_" + m_owner.m_apm.GetCurrentAnimationName()[m_owner.m_apm.GetCurrentAnimationName().Length - 1], true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().Contains(prefix +"pulse_stop"))
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        // With SpecialJumpDown held and m_specialjumpCount above 0, the pulse
                        // returns to its pulse_static_N loop with the same id. Otherwise it
                        // finishes with pulse_ground_end_N and plays the ground-pulse sound. The
                        // as-cast gives null for an owner that is not a Nyls, so this branch needs
                        // a Nyls owner whenever SpecialJumpDown is true; when it is false, &&
                        // stops before the cast result is used.
                        if (m_controlerManager.SpecialJumpDown && (m_owner as Nyls).m_specialjumpCount>0)
                        {
                            m_owner.m_apm.SetAnimation(prefix +"pulse_static_" + m_owner.m_apm.GetCurrentAnimationName()[m_owner.m_apm.GetCurrentAnimationName().Length - 1], true);
                            animEnded = true;
                        }
                        else
                        {
                            m_owner.m_apm.SetAnimation(prefix + "pulse_ground_end_" + m_owner.m_apm.GetCurrentAnimationName()[m_owner.m_apm.GetCurrentAnimationName().Length - 1], true);
                            m_owner.AudioEngine.PlayFx("Orange_Flyn", "Orange_Flyn_Pulse_Ground", false);
                            animEnded = true;
                        }
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().Contains(prefix + "pulse_ground_end"))
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                         // The ground pulse ends by setting the owner's angle to 0 before going
                         // back to static.
                         m_owner.angle=0;
                         m_owner.m_apm.SetAnimation(prefix + "static", true);
                         animEnded = true;
                    }
                }
                // pulse2 chains into pulse_block, which then drops into fall.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "pulse2") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "pulse_block", true);
                        animEnded = true;
                    }
                }
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "pulse_block") == 0)
                {
                    if (m_owner.m_apm.IsLastFrame)
                    {

                        m_owner.m_apm.SetAnimation(prefix + "fall", true);
                        animEnded = true;
                    }
                }

                return animEnded;
            }
            else
                return updateState();
        }

        /// <summary>
        /// Chooses a steady animation from owner type, player state, motion, ground contact and
        /// controller input. Character-specific rules come first and may return early; the shared
        /// air, hang and ground rules follow. Every path returns false.
        /// </summary>
        public bool updateState()
        {
            String current;
            if (m_owner is Ywok)
            {
                // For a Ywok, both KIRBY and STUCK hold kirby_static, set on each call with false
                // as the second argument.
                if (m_owner.po.m_State == Physicobject.PlayerStates.KIRBY || m_owner.po.m_State == Physicobject.PlayerStates.STUCK)
                {
                    current = prefix + "kirby_static";
                    m_owner.m_apm.SetAnimation(prefix + "kirby_static", false);
                    return false;
                }
            }

            if (m_owner is Lyft)
            {
                if (m_owner.po.m_State == Physicobject.PlayerStates.STUCK)
                {
                    // For a Lyft in STUCK, a Move vector longer than 0.3 selects stick_walk; any
                    // length up to 0.3 selects stick_static.
                    if (m_controlerManager.Move.Length() > 0.3f)
                    {
                        current = prefix + "stick_walk";
                        m_owner.m_apm.SetAnimation(prefix + "stick_walk", false);
                        return false;
                    }
                    else
                    {
                        current = prefix + "stick_static";
                        m_owner.m_apm.SetAnimation(prefix + "stick_static", false);
                        return false;
                    }
                }
            }
            if (m_owner is Nyls)
            {
                // A Nyls in KIRBY keeps its current animation and skips all later rules.
                if (m_owner.po.m_State == Physicobject.PlayerStates.KIRBY)
                {
                    return false;
                }
            }
            if (m_owner is Flyn)
            {
                // A Flyn counts as idle only when nearly still (speed below 0.5 and angular
                // velocity exactly 0), with Move exactly zero and a state other than FALLING or
                // HANGING. Only then does the special jump button drive the bubbles: held runs
                // singLoopEngin on each call, released plays bubbles_end. If neither fires, the
                // shared rules below still run.
                if (m_owner.speed.Length() < 0.5f &&
                    m_owner.m_body._angularVelocity == 0 &&
                    m_controlerManager.Move == Vector2.Zero &&
                    m_owner.po.m_State != Physicobject.PlayerStates.FALLING &&
                    m_owner.po.m_State != Physicobject.PlayerStates.HANGING)
                {
                    if (m_controlerManager.SpecialJumpDown)
                    {
                        singLoopEngin();
                        return false;
                    }
                    if (m_controlerManager.SpecialJumpReleased)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "bubbles_end", true);
                        return false;
                    }

                }
            }
            // The shared rules run for every owner except a Nyls whose current animation is
            // exactly "draft_w"; that name is compared without the prefix.
            if (!(m_owner is Nyls) || m_owner.m_apm.GetCurrentAnimationName().CompareTo("draft_w")!=0)
            {
                // Airborne here means not on ground and not HANGING. A hanging player is routed to
                // the creeper branch below even when isOnGround() is false.
                if (!m_owner.isOnGround() && m_owner.po.m_State != Physicobject.PlayerStates.HANGING)
                {
                    // falling is cleared first and set again only when no glide is held, so it
                    // stays false during a glide.
                    m_owner.falling = false;
                    if (m_owner.GlideDown())
                    {
                        // A hard horizontal push (|Move.X| above 0.9) asks for the lateral glide;
                        // anything else asks for the normal glide. Each transition is requested
                        // only when its target loop is not already current. Because the transition
                        // names are not in update's steady list, later calls go through update's
                        // transition blocks until the transition finishes.
                        if (Math.Abs(m_controlerManager.Move.X) > 0.9f)
                        {
                            if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide_lateral") != 0)
                            {
                                m_owner.m_apm.SetAnimation(prefix + "glide_go_to_lateral", true);
                            }
                        }
                        else
                        {
                            if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide") != 0)
                            {
                                m_owner.m_apm.SetAnimation(prefix + "glide_back_to_glide", true);
                            }
                        }
                    }
                    else
                    {
                        m_owner.falling = true;
                        // The fall animation starts only after m_fallTimer exceeds 70; until then
                        // the previous animation is kept. Once fall is current it is set again
                        // with false instead of going back through fall_start.
                        if (m_owner.m_fallTimer > 70)
                        {
                            if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "fall") != 0)
                            {
                                m_owner.m_apm.SetAnimation(prefix + "fall_start", true);
                            }
                            else
                            {
                                m_owner.m_apm.SetAnimation(prefix + "fall", false);
                            }
                        }

                    }
                }
                else
                {
                    if (m_owner.po.m_State == Physicobject.PlayerStates.HANGING)
                    {
                        // For a hanging player, the same 0.3 dead zone on Move.X picks
                        // creeper_static or creeper_walk.
                        if (Math.Abs(m_controlerManager.Move.X) < 0.3f)
                        {
                            m_owner.m_apm.SetAnimation(prefix + "creeper_static", false);
                        }
                        else
                        {
                            m_owner.m_apm.SetAnimation(prefix + "creeper_walk", false);
                        }
                    }
                    else
                    {
                        updateGroundState();
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// RED and YELLOW keep the current animation. Otherwise |Move.X| below 0.3 counts as
        /// standing and anything else as walking; for example, Move.X = -0.5 selects
        /// updateWalkState.
        /// </summary>
        private void updateGroundState()
        {
            if (m_owner.po.m_State == Physicobject.PlayerStates.RED ||
                m_owner.po.m_State == Physicobject.PlayerStates.YELLOW)
            {
            }
            else
                if (Math.Abs(m_controlerManager.Move.X) < 0.3f)
                {
                    updateStaticState();
                }
                else
                {
                    updateWalkState();
                }
        }

        /// <summary>
        /// Standing animation, with wings out while GlideDown is true and wings in otherwise. A
        /// name outside the accepted set starts the matching wing transition (static_wings_out or
        /// static_wings_in). That transition is itself in update's steady list, so this method runs
        /// every frame while it plays and swaps it for the loop on its last frame.
        /// </summary>
        private void updateStaticState()
        {
            if (m_owner.GlideDown())
            {

                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings_out") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings") != 0
                    )
                {
                    m_owner.m_apm.SetAnimation(prefix + "static_wings_out", true);
                }
                else
                {
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings_out") == 0)
                    {
                        if (m_owner.m_apm.IsLastFrame)
                        {
                            m_owner.m_apm.SetAnimation(prefix + "static_wings", true);
                        }
                    }
                    // Coming from walk_wings, the standing wing loop is set directly, with no
                    // transition.
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings") == 0)
                    {

                        m_owner.m_apm.SetAnimation(prefix + "static_wings", true);

                    }
                }


            }
            else
            {
                // bubbles_start and bubbles are accepted here, so a standing Flyn's bubble loop is
                // not replaced by static_wings_in.
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings_in") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "bubbles_start") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "bubbles") != 0)
                {
                    m_owner.m_apm.SetAnimation(prefix + "static_wings_in", true);
                }
                else
                {
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_wings_in") == 0)
                    {
                        if (m_owner.m_apm.IsLastFrame)
                        {
                            m_owner.m_apm.SetAnimation(prefix + "static", true);
                        }
                    }
                    // Stopping from a plain walk goes straight to static through playStaticAnim.
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk") == 0)
                    {

                        playStaticAnim();
                    }
                }

            }

        }

        /// <summary>
        /// Mirror of updateStaticState for a moving player: the wings-out and wings-in transitions
        /// lead to walk_wings and walk. static counts as already settled, so a player who starts
        /// moving from static goes straight to walk_wings or walk. Trace: with static current,
        /// |Move.X| = 0.5 and no glide held, the else branch finds static and sets walk.
        /// </summary>
        private void updateWalkState()
        {

            if (m_owner.GlideDown())
            {

                if (
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings_out") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") != 0

                    )
                {
                    m_owner.m_apm.SetAnimation(prefix + "walk_wings_out", true);


                }
                else
                {
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings_out") == 0)
                    {
                        if (m_owner.m_apm.IsLastFrame)
                        {
                            m_owner.m_apm.SetAnimation(prefix + "walk_wings", true);
                        }
                    }
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "walk_wings", true);


                    }
                }

            }
            else
            {
                if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings_in") != 0 &&
                    m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") != 0)
                {
                    m_owner.m_apm.SetAnimation(prefix + "walk_wings_in", true);
                }
                else
                {
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "walk_wings_in") == 0)
                    {
                        if (m_owner.m_apm.IsLastFrame)
                        {
                            m_owner.m_apm.SetAnimation(prefix + "walk", false);
                        }
                    }
                    if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0)
                    {

                        m_owner.m_apm.SetAnimation(prefix + "walk", false);
                    }
                }

            }

        }

        public void playStaticAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "static", false);
        }

        /// <summary>
        /// Starts jump1, which update turns into a glide, fall_start or static when its last frame
        /// is reached. Does nothing when m_apm is null.
        /// </summary>
        public void playJumpAnim()
        {
            if (m_owner.m_apm == null)
                return;
            m_owner.m_apm.SetAnimation(prefix + "jump1", true);
        }

        public void playSecondJumpAnim()
        {
            if (m_owner.m_apm == null)
                return;

            m_owner.m_apm.SetAnimation(prefix + "jump2", true);


        }


        /// <summary>
        /// check_point_back returns to static through update when it ends.
        /// </summary>
        public void playBackToCheckPointAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "check_point_back", true);
        }

        /// <summary>
        /// Chooses hit_ground or hit_fly from isOnGround() at the moment of the hit; both return to
        /// static in update when they end.
        /// </summary>
        public void hitAnim()
        {
            if (m_owner.m_apm == null)
                return;

            if (m_owner.isOnGround())
            {
                m_owner.m_apm.SetAnimation(prefix + "hit_ground", true);
            }
            else
            {
                m_owner.m_apm.SetAnimation(prefix + "hit_fly", true);
            }


        }

        /// <summary>
        /// creeper_down, and creeper_up from backFromHangAnim, both return to static in update when
        /// they end. After that, updateState chooses creeper_static or creeper_walk while the state
        /// is HANGING.
        /// </summary>
        public void toHangAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "creeper_down", true);

        }

        public void backFromHangAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "creeper_up", true);

        }

        /// <summary>
        /// Refreshes prefix first, then chooses by the vertical part of the normalized direction.
        /// The int cast truncates toward zero, so only a purely vertical direction reaches 1 or -1.
        /// For example, (0, 5) normalizes to (0, 1) and picks check_point_out_down, while (3, 4)
        /// gives Y = 0.8, which truncates to 0 and picks check_point_out.
        /// </summary>
        public void checkpointOutAnim(Vector2 v)
        {
            checkPrefix();
            v.Normalize();
            switch ((int)v.Y)
            {
                case 1:
                    m_owner.m_apm.SetAnimation(prefix + "check_point_out_down", true);
                    break;
                case 0:
                    m_owner.m_apm.SetAnimation(prefix + "check_point_out", true);
                    break;
                case -1:
                    m_owner.m_apm.SetAnimation(prefix + "check_point_out_up", true);
                    break;

            }


        }

        /// <summary>
        /// Sets FALLING, starts glide_start and replaces the glide particle system. The old system
        /// held in m_glideParticleSystem is killed before the new handle is stored there, so
        /// glide_end, stopGlidAnim and StartBlockAnim always kill the current one. The particle
        /// name ends with 3 - m_jumpCount; for example, m_jumpCount 1 gives "_plane2". The position
        /// passed is the centre relative to gameposition.
        /// </summary>
        public void startGlidAnim()
        {
            if (m_owner.m_apm == null)
                return;
            m_owner.setState(Physicobject.PlayerStates.FALLING);

            m_owner.m_apm.SetAnimation(prefix + "glide_start", true);
            m_owner.ParticleManager.forceKillParticle(m_owner.m_glideParticleSystem);
            int planeIndexer = 3 - m_owner.m_jumpCount;
            m_owner.m_glideParticleSystem = m_owner.ParticleManager.PlayParticle(m_owner.po.name + "_plane" + planeIndexer, m_owner.GetCenterPosition() - m_owner.gameposition, m_owner);


        }

        /// <summary>
        /// Requests glide_end only when the current animation is fall_start, glide or glide_start;
        /// any other animation is kept. The particle kill and the reset to NONE happen in every
        /// case past the null check.
        /// </summary>
        public void stopGlidAnim()
        {
            if (m_owner.m_apm == null)
                return;

            String prec = m_owner.m_apm.GetCurrentAnimationName();

            if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "fall_start") == 0 || m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide") == 0)
            {
                m_owner.m_apm.SetAnimation(prefix + "glide_end", true);
            }

            if (m_owner.m_apm.GetCurrentAnimationName().CompareTo(prefix + "glide_start") == 0)
            {
                m_owner.m_apm.SetAnimation(prefix + "glide_end", true);
            }

            m_owner.ParticleManager.forceKillParticle(m_owner.m_glideParticleSystem);
            m_owner.setState(Physicobject.PlayerStates.NONE);
        }

        public void startFallAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "fall_start", true);

        }

        /// <summary>
        /// Plays fall_end on landing unless the current name is already in a grounded or looping
        /// set. fall_end is in that set, so repeated calls do not restart the landing clip.
        /// </summary>
        public void stopFallAnim()
        {
            if (m_owner.m_apm == null)
                return;

            String current = m_owner.m_apm.GetCurrentAnimationName();
            if (current.CompareTo(prefix + "static") != 0 &&
                current.CompareTo(prefix + "static_wings") != 0 &&
                current.CompareTo(prefix + "bubbles") != 0 &&
                current.CompareTo(prefix + "call") != 0 &&
                current.CompareTo(prefix + "fall_end") != 0 &&
                current.CompareTo(prefix + "walk") != 0 &&
                current.CompareTo(prefix + "walk_wings") != 0 &&
                current.CompareTo(prefix + "walk_wings_out") != 0 &&
                current.CompareTo(prefix + "walk_wings_in") != 0
                )
            {
                m_owner.m_apm.SetAnimation(prefix + "fall_end", true);
            }
        }

        /// <summary>
        /// kirby_start leads to kirby_static through update, and kirby_end from stopshieldAnim
        /// leads to static.
        /// </summary>
        public void shieldAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "kirby_start", true);
        }

        public void stopshieldAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "kirby_end", true);
        }

        /// <summary>
        /// stick_start becomes stick_static when it ends; stopStuckAnim goes straight to static
        /// without stick_end.
        /// </summary>
        public void stuckAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "stick_start", true);
        }

        public void stopStuckAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "static", true);
        }

        /// <summary>
        /// The id is appended as text, and update keeps only its last character when pulse_start_N
        /// turns into pulse_stop_N. firstpulseAnim sets the same name.
        /// </summary>
        public void pulseAnim(int id)
        {
            m_owner.m_apm.SetAnimation(prefix + "pulse_start_" + id, true);
        }

        public void firstpulseAnim(int id)
        {
            m_owner.m_apm.SetAnimation(prefix + "pulse_start_" + id, true);
        }

        /// <summary>
        /// Skips the start clip and sets pulse_stop_N directly. update then sends it back to
        /// pulse_static_N or on to pulse_ground_end_N.
        /// </summary>
        public void stopPulsAnim(int id)
        {
            m_owner.m_apm.SetAnimation(prefix + "pulse_stop_" + id, true);
        }

        public void pulseBlockAnim(int id)
        {
            m_owner.m_apm.SetAnimation(prefix + "pulse_static_" + id, false);
        }

        /// <summary>
        /// Kills any running glide particle first, then starts pulse_ground_start, which update
        /// continues with pulse_static_0.
        /// </summary>
        public void StartBlockAnim()
        {

            m_owner.ParticleManager.forceKillParticle(m_owner.m_glideParticleSystem);
            m_owner.m_apm.SetAnimation(prefix + "pulse_ground_start", true);

        }

        public void startHookAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "hook_start", true);
        }

        /// <summary>
        /// bubbles_start is in update's steady list, so the transition blocks do not advance it;
        /// for a Flyn, singLoopEngin moves it on to bubbles.
        /// </summary>
        public void playBubblesAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "bubbles_start", true);
        }

        public void StopBubbleAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "bubbles_end", true);
        }


        /// <summary>
        /// call returns to static through update when its last frame is reached.
        /// </summary>
        public void playCallAnim()
        {
            m_owner.m_apm.SetAnimation(prefix + "call", true);
        }

        /// <summary>
        /// creeper_vertical is neither in update's steady list nor handled by any transition block,
        /// so it stays until another call sets a different name.
        /// </summary>
        public void ToVerticalState()
        {
            m_owner.m_apm.SetAnimation(prefix + "creeper_vertical", true);
        }

        /// <summary>
        /// Picks the emote when FlynTools.Random.Next(10) is below 2; otherwise the dominant axis
        /// of the normal decides. A larger |X| gives kirby_bump_droite for either sign. Otherwise Y
        /// above 0 gives kirby_bump_bas, and any other value, including a zero normal, gives
        /// kirby_bump_haut. Example: (0.6, -0.8) has |X| &lt; |Y| and Y &lt; 0, so it picks
        /// kirby_bump_haut.
        /// </summary>
        public void bumpAnim(Vector2 normal)
        {

            if (FlynTools.Random.Next(10) < 2)
            {
                m_owner.m_apm.SetAnimation(prefix + "kirby_static_emote", true);

            }
            else
            if (Math.Abs(normal.X) > Math.Abs(normal.Y))
            {
                m_owner.m_apm.SetAnimation(prefix + "kirby_bump_droite", true);
            }
            else
            {
                if (normal.Y > 0)
                {
                    m_owner.m_apm.SetAnimation(prefix + "kirby_bump_bas", true);

                }
                else
                {
                    m_owner.m_apm.SetAnimation(prefix + "kirby_bump_haut", true);

                }

            }


        }

        /// <summary>
        /// Same direction rules without the random draw; special forces the emote.
        /// </summary>
        public void bumpAnim(Vector2 normal, bool special)
        {
            if (special)
            {
                m_owner.m_apm.SetAnimation(prefix + "kirby_static_emote", true);
            }
            else
                if (Math.Abs(normal.X) > Math.Abs(normal.Y))
                {
                    m_owner.m_apm.SetAnimation(prefix + "kirby_bump_droite", true);
                }
                else
                {
                    if (normal.Y > 0)
                    {
                        m_owner.m_apm.SetAnimation(prefix + "kirby_bump_bas", true);

                    }
                    else
                    {
                        m_owner.m_apm.SetAnimation(prefix + "kirby_bump_haut", true);

                    }

                }
        }

        /// <summary>
        /// Runs on each call while a still Flyn holds the special jump. Any other current name
        /// starts bubbles_start. Once bubbles_start or bubbles is current, reaching its last frame
        /// sets bubbles again with true. The names are compared ignoring case, unlike the
        /// case-sensitive CompareTo tests elsewhere.
        /// </summary>
        public void singLoopEngin()
        {
            if (String.Compare(m_owner.m_apm.GetCurrentAnimationName(), prefix + "bubbles_start", true) != 0 && String.Compare(m_owner.m_apm.GetCurrentAnimationName(), prefix + "bubbles", true) != 0)
            {
                m_owner.m_apm.SetAnimation(prefix + "bubbles_start", true);
            }
            else
            {
                if (m_owner.m_apm.IsLastFrame)
                {
                    m_owner.m_apm.SetAnimation(prefix + "bubbles", true);
                }
            }


        }

        /// <summary>
        /// Callers pass a base name and the current prefix is added here, so the name passed in
        /// must not already include it.
        /// </summary>
        internal void playVisionAnimation(string animName, bool restart)
        {
            m_owner.m_apm.SetAnimation(prefix + animName, restart);
        }
    }
}
