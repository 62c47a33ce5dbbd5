using DrateLin.Engine;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Pet
{
    /// <summary>
    /// Street-lamp companion (as Lampion): held on by Flyn's song long enough, it starts its chorus
    /// and keeps singing while Flyn sings against it.
    /// </summary>
    class Lampadaire : pet
    {
        public Lampadaire(petEditor po, LevelContainer l) :
            base(po, l)
        {
            po.m_canMove = false;
            prefix = "classic_";
            // Its vignette sits between Lampion's (11) and Bosquoeil's (13), as petType lists them.
            this.hudVignetteName = 12;
        }

        public override void intialise()
        {
            base.intialise();
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            m_apm.SetAnimation(prefix + "static_map", true);
        }

        public override void update(GameTime dt)
        {
            if (!m_isInFrustrum)
            {
                StopSound("Lampadaire_song");
                return;
            }
            visionUpdate();
            Flyn flyn = m_collidingObj as Flyn;
            // As Lampion: 16 per frame while the special jump is held on it.
            if (flyn != null && flyn.SpecialJumpDown())
                m_singTime += 16.0f;
            base.update(dt);

            string anim = m_apm.GetCurrentAnimationName();
            bool singing = m_PlayerColliding && LevelLoader.getPlayer() is Flyn && LevelLoader.getPlayer().SpecialJumpDown();
            if (anim == prefix + "static_map" && m_singTime > Constants.singTime)
            {
                AudioEngine.PlayFx("Familiers", "Lampadaire_start_chorus", false);
                m_apm.SetAnimation(prefix + "start_chorus", true);
                firstSing();
            }
            else if (m_apm.IsLastFrame)
            {
                if (anim == prefix + "start_chorus" || (anim == prefix + "static_chorus" && singing))
                {
                    playSound("Familiers", "Lampadaire_song");
                    m_apm.SetAnimation(prefix + "chorus", true);
                }
                else if (anim == prefix + "chorus" && !singing)
                {
                    StopSound("Lampadaire_song");
                    m_apm.SetAnimation(prefix + "static_chorus", true);
                }
            }
        }
    }
}
