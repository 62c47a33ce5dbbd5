/*
 * Drives a non-player character's animations and sounds through its states by watching for the
 * last frame of the current animation. It starts ASKING on a static map loop. SetHappyFace
 * switches it to HAPPY, starts the chorus transition with a wake-up sound and stops the music.
 * When start_chorus ends, update runs the end-transform script and moves to a looping chorus. In
 * DEAD, the end of the death animation hides the object and flags its physic object for removal.
 */
using DrateLin.Actor.Gameobject;
using DrateLin.Engine.Physic.ContactSolver;
using Box2D.net;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Engine.Physic;
using DrateLin.Actor.Players;
using ToMapEditor;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.ToMapParticule;

namespace DrateLin.Actor.PNJ
{
    class Germion : gamePnj
    {
        
        public Germion(ToMapEditor.Selectable.Physicobject.pnj po, LevelContainer l)
            : base(po, l)
        {
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }

        public override void intialise()
        {
            base.intialise();
            // The centre is the primitive's horizontal middle and its vertical middle plus 180,
            // e.g. Y=100 and Height=40 give a centre Y of 300.
            setCenterPosition(new Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height / 2 + 180));

           // A non-ASKING state skips the start_chorus transition, so the end-transform script
           // that transition would run is run here directly.
           if(m_state == PNJState.ASKING)
               setAnimation("classic_static_map", true);
           else
           {
               setAnimation("classic_static_chorus", true);
               playEndTransformScript();
           }
        }

        public override void update(GameTime dt)
        {
            base.update(dt);

            #region animation
            if (m_apm.GetCurrentAnimationName() == "classic_start_chorus")
            {
                if (m_apm.IsLastFrame)
                {
                    playEndTransformScript();
                    setAnimation("classic_chorus", true);
                }
            }
            if (m_state == PNJState.DEAD)
            {
                if (m_apm.GetCurrentAnimationName() == "classic_death")
                {
                    if (m_apm.IsLastFrame)
                    {
                        m_visible = false;
                        po.ToRemove = true;
                        
                    }
                }
            }


            if(m_state == PNJState.HAPPY)
            {
                if (m_apm.GetCurrentAnimationName() == "classic_static_chorus")
                {
                    if (m_apm.IsLastFrame)
                    {
                        setAnimation("classic_chorus", true);
                    }
                }
                if (m_apm.GetCurrentAnimationName() == "classic_chorus")
                {
                    if (m_apm.IsLastFrame)
                    {
                        // The song is started or stopped only at the end of a chorus loop, so it
                        // follows singTime on loop boundaries rather than mid-animation.
                        if(singTime > 0)
                        {
                                playSound("PNJs", "Germion_song");
                        }
	                    else
                        {
                            StopSound("Germion_song");
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Alternates static chorus and chorus on a millisecond countdown. A static loop hands over
        /// to the chorus and song only once emoteTimer is negative. Each chorus end stops the song
        /// and sets 5000, which replaces the 50000 set on entering the chorus, so the wait between
        /// songs is about 5000 ms.
        /// </summary>
        void EmoteMethode(GameTime dt)
        {
            emoteTimer -= dt.ElapsedGameTime.Milliseconds;
            //emote
            if (m_apm.GetCurrentAnimationName() == "classic_static_chorus")
            {
                if (m_apm.IsLastFrame && emoteTimer<0)
                {
                    playSound("PNJs", "Germion_song");
                    setAnimation("classic_chorus", true);
                    emoteTimer = 50000;
                }
            }
            if (m_apm.GetCurrentAnimationName() == "classic_chorus")
            {
                if (m_apm.IsLastFrame)
                {
                    StopSound("Germion_song");
                    setAnimation("classic_static_chorus", true);
                    emoteTimer = 5000; 
                }
            }
        }

        public override void playDeath()
        {
            AudioEngine.PlayFx("PNJs", "Germion_death", false);
            base.playDeath();
        }

        public override void SetHappyFace()
        {
            m_state = PNJState.HAPPY;
            setAnimation("classic_start_chorus", true);
            AudioEngine.PlayFx("PNJs", "Germion_wake_up", false);
            AudioEngine.StopMusic();
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
    }
}
