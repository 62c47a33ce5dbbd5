/*
 * This is a map pet that idles on a map pose. While a colliding Flyn holds the special jump, it
 * builds up sing time. Once that time exceeds Constants.singTime, it plays a start-chorus clip and
 * moves into a chorus/static loop. In that loop it sings only while the level's player holds the
 * special jump and is touching it. update does nothing but stop the song while the pet is out of
 * view. Otherwise it updates vision, adds sing time, runs the base update and then the animation
 * state machine. Every clip name is built from prefix.
 */
using System;
using DrateLin.Engine;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ToMapEditor;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Pet
{
    class Caillarkne : pet
    {
        public Caillarkne(petEditor po, LevelContainer l) :
            base(po, l)
        {
            po.m_canMove = false;
            // Every clip name is formed as prefix + suffix, so this must match the clip names in
            // the pet's animation.
            prefix = "classic_";
            this.hudVignetteName = 8;
        }

        public override void intialise()
        {
            base.intialise();
            // The centre is the middle of the primitive in X and half its height below
            // primitive.Y.
            setCenterPosition(new Vector2(
                                po.primitive.X + po.primitive.Width / 2,
                                po.primitive.Y - po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
        }

        public void OnCollideUpdate()
        {
            Flyn f = m_collidingObj as Flyn;
            if (f != null)
                if (f.SpecialJumpDown())
                    m_singTime += 16.0f;
        }

        #region collid listerner
        public override void OnCollide(GameObject obj)
        {

            base.OnCollide(obj);
        }
        #endregion

        public override void update(GameTime dt)
        {
            if (!m_isInFrustrum)
            {
                // When out of view the song is stopped and everything else is skipped, including
                // sing-time build-up and the base update.
                StopSound("Caillarakne_song");
                return;
            }

            visionUpdate();


            if (m_collidingObj != null)
                OnCollideUpdate();


            base.update(dt);
            stateMachineUpdate();
            
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }


        private void stateMachineUpdate()
        {
            // The clip name is read once, so each branch below tests the clip as it was when the
            // call began. At most one transition happens per update.
            var state = m_apm.GetCurrentAnimationName();

            if ((state.CompareTo(prefix + "static_map") == 0
                 || state.CompareTo(prefix + "static_map_emote") == 0))
            {

                // Sing time is only checked here, on the map pose, and reaching the threshold also
                // calls firstSing.
                if (m_singTime > Constants.singTime)
                {
                    playSound("Familiers", "Caillarakne_start_chorus");
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    firstSing();
                }
                else
                {
                    if (m_apm.IsLastFrame)
                    {
                        // At the end of a map idle, the emote has a random chance of playing. It
                        // never plays twice in a row, because an ended emote always returns to
                        // static_map.
                        if (FlynTools.RandomBetween(0, 7) < 2 && state.CompareTo(prefix + "static_map_emote") != 0)
                        {
                            playSound("Familiers", "Caillarakne_map_emote");
                            m_apm.SetAnimation(prefix + "static_map_emote", true);
                        }

                        else
                            m_apm.SetAnimation(prefix + "static_map", true);
                    }
                }
            }

            //In game 
            if ((state.CompareTo(prefix + "chorus") == 0
                     || state.CompareTo(prefix + "static") == 0))
            {
                if (m_apm.IsLastFrame)
                {
                    // Checks the level's player rather than m_collidingObj, together with the base
                    // class's m_PlayerColliding flag.
                    if (LevelLoader.getPlayer().SpecialJumpDown() &&
                        m_PlayerColliding)
                    {
                        playSound("Familiers", "Caillarakne_song");
                        m_apm.SetAnimation(prefix + "chorus", true);
                    }
                    else
                    {
                        StopSound("Caillarakne_song");
                        m_apm.SetAnimation(prefix + "static", true);
                    }
                }
            }

            if (state.
                        CompareTo(prefix + "start_chorus") == 0)
            {
                // When the start-chorus clip ends, the song and looping chorus start.
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Caillarakne_song");
                    m_apm.SetAnimation(prefix + "chorus", true);

                }
            }
        }
    }
}
