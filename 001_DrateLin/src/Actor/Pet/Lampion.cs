/*
 * This is a map pet like the other singers, but it only sings for a Flyn player. Its drawing and
 * hit geometry are changed too: the centre is raised by a full sprite height and the primitive is
 * twice as tall. Sing time builds while a colliding Flyn holds the special jump. Once it passes
 * Constants.singTime, the pet plays start_chorus and then chorus. When the player stops, the
 * chorus drops to static_chorus, and that clip resumes the chorus at its last frame while the
 * conditions hold again. The clip name is re-read before every check, so a clip set earlier in the
 * same call can be matched by a later block.
 */
using System;
using DrateLin.Engine;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DrateLin.Engine.Script;

using ToMapEditor;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Pet
{
    class Lampion : pet
    {
        public Lampion(petEditor po, LevelContainer l) :
            base(po, l)
        {
            po.m_canMove = false;
            prefix = "classic_";
            // Hands the HUD its vignette index. The value is kept as given.
            this.hudVignetteName = 11;
        }

        public override void intialise()
        {
            base.intialise();
            setCenterPosition(new Vector2(
                                po.primitive.X + po.primitive.Width / 2,
                                po.primitive.Y - po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
        }


        #region ------------------------Gfx --------------------------------

        /// <summary>
        /// Returns the base offset unchanged.
        /// </summary>
        public override Vector2 GetDrawdecalage()
        {
            Vector2 decalage = base.GetDrawdecalage();

            return decalage;
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }

        #region ------------------------Vaste blague --------------------------
        public override Vector2 GetCenterPosition()
        {
            // Raises the centre by the full sprite height. For example, a base centre of (200,500)
            // with a 64-pixel sprite gives (200,436).
            return base.GetCenterPosition()
                - new Vector2(0, po.sprite.Height);
        }

        /// <summary>
        /// AGHHHHHH : nan seulement la moitié de l'animation passe dans la flèche
        /// du coup on double la hauteur.
        /// </summary>
        public override Rectangle GetPrimitive()
        {
            Rectangle _primitiv = base.GetPrimitive();

            // Keeps X, Y and width and doubles the height. For example, 40x30 becomes 40x60.
            return new Rectangle(_primitiv.X, _primitiv.Y, _primitiv.Width, 2 * _primitiv.Height);
        }
        #endregion

        #endregion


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
                // Out of view, only the song is stopped. Vision, sing time and animation are all
                // left frozen.
                StopSound("Lampion_song");
                return;
            }
            visionUpdate();


            if (m_collidingObj != null)
                OnCollideUpdate();


            base.update(dt);
            stateMachineUpdate();
        }

        private void stateMachineUpdate()
        {
            // Computed once per call, so every branch below uses the same player type.
            bool isFlyn = LevelLoader.getPlayer() is Flyn;
            //MAP
            if ((m_apm.GetCurrentAnimationName().
                         CompareTo(prefix + "static_map") == 0
                          || m_apm.GetCurrentAnimationName().
                         CompareTo(prefix + "static_map_emote") == 0) &&
                        m_singTime > Constants.singTime)
            {

                // Plays the start sound straight through the AudioEngine, calls firstSing and
                // returns. This skips the in-game checks on the update where singing starts.
                AudioEngine.PlayFx("Familiers", "Lampion_start_chorus", false);
                m_apm.SetAnimation(prefix + "start_chorus", true);
                firstSing();
                return;
            }
            else
            {

                if ((m_apm.GetCurrentAnimationName().
                        CompareTo(prefix + "static_map") == 0 ||
                        m_apm.GetCurrentAnimationName().
                            CompareTo(prefix + "static_map_emote") == 0) &&
                         m_apm.IsLastFrame)
                {
                    // Has a random chance at each map-idle clip end, and never plays two emotes
                    // back to back.
                    if (FlynTools.RandomBetween(0, 7) < 2 &&
                        m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") != 0)
                    {
                        playSound("Familiers", "Lampion_map_emote");
                        m_apm.SetAnimation(prefix + "static_map_emote", true);
                    }
                    else
                        m_apm.SetAnimation(prefix + "static_map", true);
                }
            }

            //In game 
            if (m_apm.GetCurrentAnimationName().
                         CompareTo(prefix + "static_chorus") == 0)
            {
                
                    // The chorus resumes only at the last frame of static_chorus, while a
                    // colliding Flyn holds the special jump.
                    if (m_apm.IsLastFrame && m_PlayerColliding)
                    {
                        if (LevelLoader.getPlayer().SpecialJumpDown() &&
                            isFlyn == true && m_PlayerColliding)
                        {
                            playSound("Familiers", "Lampion_song");
                            m_apm.SetAnimation(prefix + "chorus", true);
                        }
                    }
                
            }

            if (m_apm.GetCurrentAnimationName().
                        CompareTo(prefix + "chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // The chorus ends at its last frame if any one condition fails: button
                    // released, player not a Flyn, or no contact.
                    if (!LevelLoader.getPlayer().SpecialJumpDown() ||
                        !isFlyn || !m_PlayerColliding)
                    {
                        StopSound("Lampion_song");
                        m_apm.SetAnimation(prefix + "static_chorus", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().
                       CompareTo(prefix + "start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // When the start clip ends, the song plays and the pet moves into chorus.
                    playSound("Familiers", "Lampion_song");
                    m_apm.SetAnimation(prefix + "chorus", true);

                }
            }
            if (m_apm.GetCurrentAnimationName().
                      CompareTo(prefix + "end_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "static", true);
                    // Clearing the sing time means the threshold must be built up again from zero
                    // before the map-pose start can trigger.
                    m_singTime = 0;
                }
            }
        }
    }
}
