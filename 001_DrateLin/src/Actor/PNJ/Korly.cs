using DrateLin.Engine;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.PNJ
{
    /// <summary>
    /// Villager waiting on its map idle until made happy; it then wakes up and keeps singing its
    /// chorus.
    /// </summary>
    class Korly : gamePnj
    {
        public Korly(pnj po, LevelContainer l)
            : base(po, l)
        {
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }

        public override void intialise()
        {
            base.intialise();
            // Already happy when the level loads (saved): straight into the chorus, and the
            // challenge is told.
            if (m_state == PNJState.ASKING)
                setAnimation("classic_static_map", true);
            else
            {
                setAnimation("classic_chorus", true);
                playEndTransformScript();
            }
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            // At the end of the wake-up, the transform script runs and the song loops.
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_start_chorus") == 0 && m_apm.IsLastFrame)
            {
                playEndTransformScript();
                playSound("PNJs", "Korly_song");
                setAnimation("classic_chorus", true);
            }
        }

        public override void SetHappyFace()
        {
            base.SetHappyFace();
            setAnimation("classic_start_chorus", true);
            AudioEngine.PlayFx("PNJs", "Korly_wake_up", false);
        }
    }
}
