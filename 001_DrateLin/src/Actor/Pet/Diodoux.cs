/*
 * Drives a stationary singing pet whose animation is a small state machine keyed on the current
 * animation name. Each update while a Flyn collides and holds the special jump adds to m_singTime.
 * Once that passes Constants.singTime, the idle map loop gives way to start_chorus and then
 * chorus. Chorus repeats while the player keeps colliding and jumping; otherwise it drops to
 * static, stopping the song and clearing m_singTime.
 */
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using DrateLin.Engine.Sound;

namespace DrateLin.Actor.Pet
{
	internal class Diodoux : pet
	{
        public Diodoux(petEditor po, LevelContainer l)
			: base(po, l)
		{
			po.m_canMove = false;
			prefix = "classic_";
			hudVignetteName = 10;
		}

		public override void intialise()
		{
			base.intialise();
			// Example: primitive X=100, Width=40, Y=200, Height=60 gives a center of (120, 170).
			setCenterPosition(new Vector2((float)(po.primitive.X + po.primitive.Width / 2), (float)(po.primitive.Y - po.primitive.Height / 2)));
			m_apm.SetAnimation(prefix + "static_map", true);
			SetGfxParams(LevelLoader.Game.RenderManager);
		}

		public void OnCollideUpdate()
		{
			Flyn flyn = m_collidingObj as Flyn;
			if (flyn != null && flyn.SpecialJumpDown())
			{
				// Adds 16 per update, so after n jumping updates m_singTime is 16n.
				m_singTime += 16f;
			}
		}

		public override void OnCollide(GameObject obj)
		{
			base.OnCollide(obj);
		}

		public override void update(GameTime dt)
		{
			// Off screen the song is stopped and every other step, including base.update, is
			// skipped.
			if (!m_isInFrustrum)
			{
				StopSound("Diodon_song");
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

		private void stateMachineUpdate()
		{
			bool flag = LevelLoader.getPlayer() is Flyn;
			if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map") == 0 || m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") == 0)
			{
				if (m_singTime > Constants.singTime)
				{
					m_apm.SetAnimation(prefix + "start_chorus", true);
					playSound("Familiers", "Diodon_start_chorus");
					firstSing();
					return;
				}
				if (m_apm.IsLastFrame)
				{
					// The emote is never chosen twice in a row; otherwise a random draw below 2 in
					// the 0–7 range picks it.
					if (FlynTools.RandomBetween(0f, 7f) < 2f && m_apm.GetCurrentAnimationName().CompareTo(prefix + "static_map_emote") != 0)
					{
						m_apm.SetAnimation(prefix + "static_map_emote", true);
						playSound("Familiers", "Diodon_map_emote");
					}
					else
					{
						m_apm.SetAnimation(prefix + "static_map", true);
					}
				}
			}
			if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "start_chorus") == 0 && m_apm.IsLastFrame)
			{
				m_apm.SetAnimation(prefix + "chorus", true);
				playSound("Familiers", "Diodon_song");
			}
			if ((m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0 || m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0) && m_apm.IsLastFrame)
			{
				if (LevelLoader.getPlayer().SpecialJumpDown() && m_PlayerColliding && flag)
				{
					playSound("Familiers", "Diodon_song");
					m_apm.SetAnimation(prefix + "chorus", true);
					return;
				}
				m_apm.SetAnimation(prefix + "static", true);
				StopSound("Diodon_song");
				m_singTime = 0f;
			}
		}
	}
}
