/*
 * A pet that stays in place and sings. While it is in view, each update in which the colliding
 * Flyn holds the special jump-down adds to its sing time. A state machine keyed on animation names
 * then plays start_chorus, chorus_start and chorus, loops chorus while the player keeps singing on
 * it, and finishes with chorus_end and static, starting and stopping the song along the way. When
 * it leaves the frustum, only the song is stopped and nothing else updates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable.Physicobject;
using DrateLin;
using DrateLin.Engine;
using ToMapEditor.Selectable;
using DrateLin.Engine.ToMapParticule;
using Microsoft.Xna.Framework.Input;
using ScaleformNet;
using ToMapEditor.Selectable.Trigger;
using DrateLin.Actor.Players;

namespace DrateLin.Actor.Pet
{
    class Baleinon : pet
    {
        public Baleinon(petEditor po, LevelContainer l)
            : base(po, l)
        {
            // Every animation name is built as prefix plus a suffix, so changing prefix switches
            // the whole animation set.
            po.m_canMove = false;
            prefix = "classic_";
            hudVignetteName = 9;
        }

        public override void intialise()
        {
            // The particle offset is minus half the sprite height, and it is assigned before the
            // base initialisation runs.
            m_particleRelativePosition = - new Vector2(0,po.sprite.Height/2);
            base.intialise();

            // This centre sits lower than the usual half-height centre, matching the 1.5x
            // primitive height below: a height of 40 puts the centre 30 below Y instead of 20.
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - 1.5f * po.primitive.Height / 2f));
            m_apm.SetAnimation(prefix + "static_map", true);
        }

        public override Vector2 GetCenterPosition()
        {
            // The reported centre is shifted by half the sprite height, so anything that reads the
            // centre gets this offset position.
            return base.GetCenterPosition() - new Vector2(0, po.sprite.Height / 2);
        }

        public override Rectangle GetPrimitive()
        {
            Rectangle r = base.GetPrimitive();
            // The cast truncates: a height of 40 becomes 60, and 15 becomes 22.
            r.Height = (int)(1.5f * r.Height);
            return r;
            
        }

        public void OnCollideUpdate()
        {
            // Only a colliding Flyn counts. Each update with SpecialJumpDown true adds 16, and the
            // state machine compares the total with Constants.singTime.
            if (m_collidingObj as Flyn != null)
            {
                if (((Flyn)m_collidingObj).SpecialJumpDown())
                {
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
            // Out of view, the pet does no vision, collision, base update or state-machine work;
            // it only stops the song.
            if (!m_isInFrustrum)
            {
                StopSound("Baleinon_song");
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
            // p is null when the player is not a Flyn, which blocks the chorus loop and the
            // restart from static.
            Flyn p = LevelLoader.getPlayer() as Flyn;
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map") == 0 
                || m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                // The chorus can only start from static_map or static_map_emote; the return skips
                // the other checks this call.
                if (m_singTime > Constants.singTime)
                {
                    AudioEngine.PlayFx("Familiers", "Baleinon_start_chorus", false);
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    firstSing();
                    return;
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0)
            {

                
                // At the end of each chorus pass, the chorus replays if the Flyn is still
                // colliding and holding the special jump; otherwise the song stops and chorus_end
                // plays.
                if (m_apm.IsLastFrame)
                {
                    if (LevelLoader.getPlayer().SpecialJumpDown() && p != null && m_PlayerColliding)
                    {
                        m_apm.SetAnimation(prefix + "chorus", true);
                    }

                    else
                    {
                        StopSound("Baleinon_song");
                        m_apm.SetAnimation(prefix + "chorus_end", true);
                    }
                }
            }
            // The blocks are separate ifs, not else-ifs, so an animation switched to earlier in
            // this call is tested again by the blocks below in the same call.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Baleinon_start_chorus");
                    m_apm.SetAnimation(prefix + "chorus_start", true);

                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_start") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Baleinon_song");
                    m_apm.SetAnimation(prefix + "chorus", true);
                }

            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_end") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "static", true);

                    // Clearing the sing time here makes the player build it up again from zero
                    // before the next start from static_map.
                    m_singTime = 0;
                }

            }
            
            // After chorus_end the pet waits in static, not static_map. From there, a singing,
            // colliding Flyn goes straight to chorus_start, skipping start_chorus and the
            // sing-time threshold.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0)
            {

                if (m_apm.IsLastFrame)
                {
                    if (LevelLoader.getPlayer().SpecialJumpDown() && p != null && m_PlayerColliding)
                    {
                        m_apm.SetAnimation(prefix + "chorus_start", true);
                        m_singTime = 0;
                    }

                }
            }
        }
    }
}
