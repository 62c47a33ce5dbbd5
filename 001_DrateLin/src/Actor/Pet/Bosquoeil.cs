/*
 * Runs a pet's idle and singing cycle as an animation state machine: each branch waits for the
 * last frame of the current animation, then picks the next one and plays its sound. While a Flyn
 * player touching it holds special jump, m_singTime grows by 16 per update. Past
 * Constants.singTime, the idle loop wakes into start_chorus, followed by chorus_start, a repeating
 * chorus, chorus_end and a static pose. Off screen, update only stops the song.
 */
using DrateLin.Actor.Gameobject;
using DrateLin.Engine;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.Physic;
using DrateLin.Engine.ToMapParticule;
using ToMapEditor;

namespace DrateLin.Actor.Pet
{
    class Bosquoeil : pet
    {
        public Bosquoeil(petEditor po, LevelContainer l) : base(po, l) 
        {
            po.m_canMove = false;
            prefix = "classic_";
            hudVignetteName = 13;
        }

        public override void intialise()
        {
            base.intialise();
            // Centre X is the primitive's middle and centre Y is half a height above the
            // primitive's Y, e.g. Y=500 and Height=60 give 470.
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
        }

        public void OnCollideUpdate()
        {
            Flyn a = m_collidingObj as Flyn;
            if (a != null)
            {
                if (a.SpecialJumpDown())
                {
                    // This grows by a fixed 16 per update, not by elapsed time, so reaching
                    // Constants.singTime depends on how many frames the button is held during
                    // contact.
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
            // Returning here skips vision, collision, base update and the state machine, so none
            // of them run while out of the frustum.
            if (!m_isInFrustrum)
            {
                StopSound("Bosquoeil_song");
                return;
            }
            visionUpdate();
            if (m_collidingObj != null)
            {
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
            bool isPlayerFlyn = LevelLoader.getPlayer() is Flyn;

            //bosquoeil marmots all day long
            if (m_apm.GetCurrentAnimationName() == prefix + "static_map" || m_apm.GetCurrentAnimationName() == prefix + "static_map_emote")
            {
                // Waking takes priority over the idle loop and returns at once, so no emote choice
                // is made on that call.
                if (m_singTime > Constants.singTime)
                {
                    AudioEngine.PlayFx("Familiers", "Bosquoeil_wake_up", false);
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    firstSing();
                    return;
                }
                if (m_apm.IsLastFrame)
                {
                    // An emote is never picked twice in a row: when an emote ends, the name check
                    // fails and the plain static_map loop follows.
                    if (FlynTools.RandomBetween(0, 7) < 2 && m_apm.GetCurrentAnimationName() != prefix + "static_map_emote")
                    {
                        playSound("Familiers", "Bosquoeil_map_emote");
                        m_apm.SetAnimation(prefix + "static_map_emote", true);
                    }
                    else
                    {
                        m_apm.SetAnimation(prefix + "static_map", true);
                    }

                }
            }

            if (m_apm.GetCurrentAnimationName() == prefix + "chorus")
            {
                if (m_apm.IsLastFrame)
                {
                    // The chorus repeats only while the player is a Flyn, holds special jump and
                    // is colliding with the pet; losing any of these at the end of a loop ends the
                    // song.
                    if (LevelLoader.getPlayer().SpecialJumpDown() && m_PlayerColliding && isPlayerFlyn)
                    {
                        m_apm.SetAnimation(prefix + "chorus", true);
                    }
                    else
                    {
                        playSound("Familiers", "Bosquoeil_chorus_end");
                        StopSound("Bosquoeil_song");
                        m_apm.SetAnimation(prefix + "chorus_end", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName() == prefix + "start_chorus")
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Bosquoeil_chorus_start");
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                }
            }

            if (m_apm.GetCurrentAnimationName() == prefix + "chorus_start")
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Bosquoeil_song");
                    m_apm.SetAnimation(prefix + "chorus", true);
                }
            }

            if (m_apm.GetCurrentAnimationName() == prefix + "chorus_end")
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "static", true);
                    m_singTime = 0;
                }
            }

            // After chorus_end the pet rests on static, not the idle map loop. From here a Flyn
            // player holding special jump at the end of a loop restarts chorus_start directly,
            // with no contact or sing-time build-up needed.
            if (m_apm.GetCurrentAnimationName() == prefix + "static")
            {
                if (m_apm.IsLastFrame && LevelLoader.getPlayer().SpecialJumpDown() && isPlayerFlyn)
                {
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                    m_singTime = 0;
                }
                
            }
        }
    }
}
