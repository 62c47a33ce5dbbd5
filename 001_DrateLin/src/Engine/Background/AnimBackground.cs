/*
 * Plays an editor-defined animation on a background and sequences follow-up animations queued in
 * preparAnim, taking one each time an animation ends. A queued "kill" makes machineUpdate return
 * true, which update ORs into its result. Sounds started through playSound are kept in
 * m_soundList. Each in-frustum update moves them to the element's center and stops and drops any
 * that are null or that modify3DFX rejects.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using ToMapEditor.Selectable;
using DrateLin.Engine.Sound;

namespace DrateLin.Engine.Background
{
	internal class AnimBackground : GameBackground, IComparable
	{
		protected LevelContainer m_levelLoader;

		private AudioEngine m_AudioEngine;

		public List<string> preparAnim = new List<string>();

		public List<AudioEngine.FX3D> m_soundList = new List<AudioEngine.FX3D>();

        public AnimBackground(ToMapEditor.Selectable.Background bg, AudioEngine soundEngine, LevelContainer level)
			: base(bg)
		{
			m_AudioEngine = soundEngine;
			m_levelLoader = level;
			m_EditorBg = bg;
		}

		public override bool update(float dt)
		{
			bool result = base.update(dt);
			if (!m_isinFrustrum)
			{
				return result;
			}
			if (m_apm != null)
			{
				if (m_firstUpdate)
				{
					if (!string.IsNullOrEmpty(m_EditorBg.animationName))
					{
						m_apm.SetAnimation(m_EditorBg.animationName, true);
					}
					m_firstUpdate = false;
				}
				// Advances a fixed 0.016 per call rather than using dt.
				m_apm.Update(0.016f);
			}
			bool flag = machineUpdate(dt);
			// Rejected sounds are gathered first and removed afterwards, since removing from
			// m_soundList inside its foreach would throw.
			List<AudioEngine.FX3D> list = new List<AudioEngine.FX3D>();
			Fmod.net.VECTOR position = default(Fmod.net.VECTOR);
			position.x = inGameBoundingRect.X + inGameBoundingRect.Width / 2;
			position.y = inGameBoundingRect.Y + inGameBoundingRect.Height / 2;
			foreach (AudioEngine.FX3D fx3D in m_soundList)
			{
				AudioEngine.FX3D fx3D2 = fx3D;
				if (fx3D2 != null)
				{
					if (!m_AudioEngine.modify3DFX(fx3D2, position))
					{
						list.Add(fx3D2);
					}
				}
				else
				{
					list.Add(fx3D2);
				}
			}
			foreach (AudioEngine.FX3D fx3D3 in list)
			{
				AudioEngine.FX3D fx3D4 = fx3D3;
				if (fx3D4 != null)
				{
					m_AudioEngine.stop3dFX(fx3D4);
				}
				m_soundList.Remove(fx3D4);
			}
			return result || flag;
		}

		public virtual bool machineUpdate(float dt)
		{
			if (string.IsNullOrEmpty(m_EditorBg.animationName) || m_apm == null)
			{
				return false;
			}
			if (m_apm.IsLastFrame)
			{
				// flag marks that the head of the queue is consumed; an empty-string entry is
				// consumed without changing the animation.
				bool flag = false;
				if (preparAnim.Count > 0)
				{
					if (!string.IsNullOrEmpty(preparAnim[0]))
					{
						if (preparAnim[0].CompareTo("kill") == 0)
						{
							// "kill" stays in the queue, so every later animation end also returns
							// true.
							return true;
						}
						flag = true;
						setAnimation(preparAnim[0]);
						playSound(m_EditorBg.apmFilename + "_" + preparAnim[0]);
					}
					else
					{
						flag = true;
					}
				}
				else
				{
					// With nothing queued, the current animation and its sound restart, looping
					// it.
					playSound(m_EditorBg.apmFilename + "_" + m_apm.GetCurrentAnimationName());
					setAnimation(m_apm.GetCurrentAnimationName(), true);
				}
				if (flag)
				{
					preparAnim.RemoveAt(0);
				}
			}
			return false;
		}

		protected void playSound(string name)
		{
			Fmod.net.VECTOR position = default(Fmod.net.VECTOR);
			position.x = m_EditorBg.getCenterPosition().X - m_levelLoader.GameContext.cameraPosition.X;
			// The position is relative to the camera, with y negated.
			position.y = -m_EditorBg.getCenterPosition().Y + m_levelLoader.GameContext.cameraPosition.Y;
			AudioEngine.FX3D item = m_AudioEngine.Play3DFx("habitants", name, position, name, false);
			if (item != null)
			{
				m_soundList.Add(item);
			}
		}

		public void setAnimation(string name, bool restart)
		{
			if (!m_apm.SetAnimation(name, restart))
			{
				// A name the player can't set queues "kill", so the element reports removal at the
				// next animation end.
				preparAnim.Add("kill");
			}
		}

		public void setAnimation(string name)
		{
			setAnimation(name, true);
		}

		public void prepareAnim(List<string> animName)
		{
			preparAnim.InsertRange(preparAnim.Count, animName);
			Console.WriteLine("___________________________________");
			foreach (string text in animName)
			{
				Console.WriteLine(text);
			}
		}
	}
}
