/*
 * Three stationary pets that start singing once a Flyn player touching them has used the special
 * jump for enough frames. Each update returns early when the pet is off-screen. Otherwise it runs
 * vision, adds 16 to m_singTime for every frame the colliding Flyn has the special jump down, runs
 * the base update, then advances an animation state machine keyed on the current animation name
 * and its last frame. When m_singTime exceeds Constants.singTime, the idle animation gives way to
 * a start chorus and a lead-in, then a chorus that repeats while the player keeps the jump down
 * and stays in contact. After that comes a chorus end that resets m_singTime, then a static pose
 * from which another special jump restarts the lead-in. Arbrisso's chorus, once started, repeats
 * on every last frame.
 */
using System;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using DrateLin.Actor.Enemies;

namespace DrateLin.Actor.Pet
{
    class DiaboliChampi : pet
    {
        public DiaboliChampi(petEditor po, LevelContainer l)
            : base(po, l)
        {
            // The editor object is marked immovable, so the pet stays where intialise centres it.
            po.m_canMove = false;
            // Every animation name in the state machine is built from this prefix.
            this.prefix = "classic_";
            hudVignetteName=7;
        }


        public override void intialise()
        {
            base.intialise();
            // Same centring as the enemies: X plus half the width, Y minus half the height.
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - (po.primitive.Height) / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
            

        }
        /// <summary>
        /// Adds 16 per call, and update calls it at most once per frame, only while the colliding
        /// object is a Flyn with the special jump down. For example, if Constants.singTime were
        /// 160, the eleventh such frame (176) would pass it.
        /// </summary>
        public void OnCollideUpdate()
        {
            Players.Flyn f=m_collidingObj as Players.Flyn;
            if (f != null)
            {
                if (f.SpecialJumpDown())
                {
                    m_singTime+=16;
                }
            }
        }


        public override void OnCollide(GameObject obj)
        {
            base.OnCollide(obj);
        }
        public override void update(GameTime dt)
        {
            // Off-screen, the song stops and nothing else runs, so m_singTime, the animations and
            // base.update stay frozen until the pet is visible again.
            if(!m_isInFrustrum)
            {
                StopSound("Diabolichampi_song");
                return;
            }
            visionUpdate();
            // Sing time is added before base.update and before the state machine reads it in the
            // same frame.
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
            // Only a Flyn player can keep the chorus going or restart it from the static pose.
            // With any other player the chorus runs to its end.
            bool isFlyn = LevelLoader.getPlayer() is Players.Flyn;

            // In the idle branch, enough sing time starts the chorus and returns at once, skipping
            // the later checks this frame. Otherwise, at each idle loop's last frame a random draw
            // below 2 plays an emote. The draw can't emote twice in a row, because it requires the
            // current animation not to be the emote.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+"static_map") == 0 || m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                if (m_singTime > Constants.singTime)
                {
                    AudioEngine.PlayFx("Familiers", "Diabolichampi_start_chorus", false);
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    firstSing();
                    return;
                }
                else if (m_apm.IsLastFrame)
                {
                    if (FlynTools.RandomBetween(0, 7) < 2 && m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") != 0)
                    {
                        playSound("Familiers", "Diabolichampi_map_emote");
                        m_apm.SetAnimation(prefix + "static_map_emote", true);
                    }
                    else
                    {
                        m_apm.SetAnimation(prefix+"static_map", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+"chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // The chorus repeats only while the player has the special jump down, is
                    // touching the pet and is a Flyn. Otherwise the song stops and chorus_end
                    // plays.
                    if (LevelLoader.getPlayer().SpecialJumpDown() && m_PlayerColliding && isFlyn)
                    {
                        m_apm.SetAnimation(prefix+"chorus", true);
                        
                        // Each repeat plays the chorus sound again, but not the song.
                        playSound("Familiers", "Diabolichampi_chorus");
                    }
                    else
                    {
                        StopSound("Diabolichampi_song");
                        m_apm.SetAnimation(prefix+"chorus_end", true);
                    }
                }
            }
            // start_chorus and chorus_start are two different animations, played in that order
            // before chorus.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+"start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Diabolichampi_chorus_start");
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_start") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Diabolichampi_song");
                    m_apm.SetAnimation(prefix + "chorus", true);
                    // The first chorus starts the song and the chorus sound together.
                    playSound("Familiers", "Diabolichampi_chorus");
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+"chorus_end") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix+"static", true);
                    // Sing time goes back to zero when the chorus ends.
                    m_singTime=0;
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+"static") == 0)
            {
                // From the static pose, a special jump at the last frame restarts the lead-in
                // directly. It needs neither the sing-time threshold nor the contact check, and
                // resets sing time again.
                if (m_apm.IsLastFrame && LevelLoader.getPlayer().SpecialJumpDown()&&isFlyn)
                {
                    m_apm.SetAnimation(prefix+"chorus_start", true);
                    m_singTime=0;
                }
            }
            
            
        }
        
    }


    /// <summary>
    /// Same cycle as DiaboliChampi with its own sounds. start_chorus plays no sound of its own, the
    /// song starts only at the end of chorus_start, and repeats of the chorus play nothing extra.
    /// </summary>
    class Croucrou : pet
    {
        public Croucrou(petEditor po, LevelContainer l)
            : base(po,  l)
        {
            po.m_canMove = false;
            this.prefix = "classic_";
            hudVignetteName=15;
        }


        public override void intialise()
        {
            base.intialise();
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - (po.primitive.Height) / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
            

        }
        public void OnCollideUpdate()
        {
            Players.Flyn f=m_collidingObj as Players.Flyn;
            if (f != null)
            {
                if (f.SpecialJumpDown())
                {
                    m_singTime+=16;
                }
            }
        }


        public override void OnCollide(GameObject obj)
        {
            base.OnCollide(obj);
        }
        public override void update(GameTime dt)
        {
            if(!m_isInFrustrum)
            {


                // Stops its song when off-screen, as the first pet does.
                StopSound("Croucrou_song");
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
            bool isFlyn = LevelLoader.getPlayer() is Players.Flyn;

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map") == 0 || m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                if (m_singTime > Constants.singTime)
                {
                    // Unlike DiaboliChampi, this start sound goes through playSound instead of
                    // AudioEngine.PlayFx.
                    playSound("Familiers", "Croucrou_start_chorus");
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    firstSing();
                    return;
                }
                else if (m_apm.IsLastFrame)
                {
                    if (FlynTools.RandomBetween(0, 7) < 2 && m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") != 0)
                    {
                        playSound("Familiers", "Croucrou_map_emote");
                        m_apm.SetAnimation(prefix + "static_map_emote", true);
                    }
                    else
                    {
                        m_apm.SetAnimation(prefix + "static_map", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // Same rule for repeating as the first pet: a Flyn touching it with the
                    // special jump down.
                    if (LevelLoader.getPlayer().SpecialJumpDown() && m_PlayerColliding && isFlyn)
                    {
                        m_apm.SetAnimation(prefix + "chorus", true);
                    }
                    else
                    {
                        StopSound("Croucrou_song");
                        m_apm.SetAnimation(prefix+"chorus_end", true);
                    }
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_start") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // The song begins here, as the lead-in hands over to the chorus.
                    playSound("Familiers", "Croucrou_song");
                    m_apm.SetAnimation(prefix+"chorus", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_end") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "static", true);
                    m_singTime=0;
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0)
            {
                // As with the first pet, the static pose restarts the lead-in on a special jump
                // without checking contact.
                if (m_apm.IsLastFrame && LevelLoader.getPlayer().SpecialJumpDown() && isFlyn)
                {
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                    m_singTime=0;
                }
            }
        }

        
    }



    /// <summary>
    /// A simpler pet. Its idle state is the static animation with occasional emotes, and enough
    /// sing time starts the chorus. In the shown transitions the chorus then repeats on every last
    /// frame.
    /// </summary>
    class Arbrisso : pet
    {
        public Arbrisso(petEditor po, LevelContainer l)
            : base(po,  l)
        {
            po.m_canMove = false;
            this.prefix = "classic_";
            hudVignetteName=3;
        }


        public override void intialise()
        {
            base.intialise();
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - (po.primitive.Height) / 2));
            // Starts on static instead of static_map, because static is what its update treats as
            // idle.
            m_apm.SetAnimation(prefix + "static", true);
        }
        public void OnCollideUpdate()
        {
            Players.Flyn f=m_collidingObj as Players.Flyn;
            if (f != null)
            {
                if (f.SpecialJumpDown())
                {
                    m_singTime+=16;
                }
            }
        }


        public override void OnCollide(GameObject obj)
        {
            base.OnCollide(obj);
            
        }
        public override void update(GameTime dt)
        {
            
            // Off-screen it only returns; no sound is stopped.
            if (!m_isInFrustrum)
            {
                
                return;
            }
            visionUpdate();
            if (m_collidingObj != null)
            {
                OnCollideUpdate();
            }
            base.update(dt);
            // Unlike the other pets, this branch does not return after starting the chorus. The
            // random draw is made on every idle frame, and the emote starts only when that frame
            // is also the last one.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0 || m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                if (m_singTime > Constants.singTime)
                {
                    // The sound named Arbrisso plays once as the chorus begins.
                    playSound("Familiers", "Arbrisso");
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    firstSing();
                }
                else if (FlynTools.RandomBetween(0, 7) < 2 && m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "static_map_emote", true);
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix+"static", true);
                }
            }
            // The chorus restarts itself at every last frame, so once Arbrisso is singing, its
            // update never leaves the chorus.
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "chorus", true);
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "chorus", true);
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "arbrisso_end_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "arbrisso_static", true);
                    m_singTime=0;
                }
            }
        }
    }
}
