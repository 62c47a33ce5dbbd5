/*
 * Background whose animations always fall back to classic_static when one ends, ignoring the
 * queue. It replays its editor animation with sound on the update where the vision changes to
 * Glow.
 */
using DrateLin.Engine.Sound;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Background
{
	internal class Constructeur : AnimBackground
	{
        public Constructeur(ToMapEditor.Selectable.Background bg, AudioEngine soundEngine, LevelContainer level)
			: base(bg, soundEngine, level)
		{
		}

		public override bool machineUpdate(float dt)
		{
			if (m_apm != null && m_apm.IsLastFrame)
			{
				setAnimation("classic_static");
			}
			return false;
		}

		public override bool update(float dt)
		{
			bool result = base.update(dt);
			if (!m_isinFrustrum)
			{
				return result;
			}
			// Fires only on the update where the vision changes, not while Glow persists.
			if (m_levelLoader.GameContext.OldVision != m_levelLoader.GameContext.vision && m_levelLoader.GameContext.vision == Vision_Layer.Glow)
			{
				setAnimation(m_EditorBg.animationName);
				playSound(m_EditorBg.apmFilename + "_" + m_EditorBg.animationName);
			}
			return result;
		}
	}
}
