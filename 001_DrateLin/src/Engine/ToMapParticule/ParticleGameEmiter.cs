/*
 * Runs one emitter of a particle system at play time. It spawns GameParticle instances from the
 * emitter description, updates and removes them, and draws them as an animated sprite sheet. The
 * owning ParticleGameSystem supplies the age that gates spawning, the base draw position, start
 * position, angle and rotation, and the actor it may follow. update must run before Draw each
 * frame, because it sets mustDraw, which Draw checks. The position and rotation getters combine
 * the emitter's and the system's followParent flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateLin.Actor.PNJ;
using DrateLin.Actor.Gameobject;
using DrateLin.Engine;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using NorleZa.ParticleSystem;
using DrateLin.Engine.Shader;
using DrateLin.Engine.Shader.Shaders;

namespace DrateLin.Engine.ToMapParticule
{
	public class ParticleGameEmiter
	{
		/// <summary>
		/// Local bounds of the emitter, offset by the draw position in getBoundingRect.
		/// </summary>
		private Rectangle emiterMaxSquare;

		public ParticleEmiter m_emiter;

		public List<GameParticle> m_particleList;

		public ParticleGameSystem m_SystemParent;

		public Vector2 position;

		/// <summary>
		/// Milliseconds left before the next spawn. It is counted down in update and reset to
		/// frameLimit after a spawn.
		/// </summary>
		public float lastFrameSpawn;

		/// <summary>
		/// Set by update when any surviving particle is in view; Draw does nothing while it is
		/// false.
		/// </summary>
		public bool mustDraw;

		public Vector2 rotateCenter;

		public ParticleGameEmiter(ParticleEmiter e, ParticleGameSystem parent)
		{
			this.rotateCenter.Y = 1f - this.rotateCenter.Y;
			this.m_emiter = e;
			this.rotateCenter = this.m_emiter.rotateCenter;
			// Y is flipped, e.g. a centre Y of 0.2 becomes 0.8.
			this.rotateCenter.Y = 1f - this.rotateCenter.Y;
			this.m_SystemParent = parent;
			this.m_particleList = new List<GameParticle>();
			this.position = Vector2.Zero;
			string[] array = this.m_emiter.sprite.Split(new char[]
			{
				'\\'
			});
			string path = array[array.Length - 1];
			Rectangle primitive = this.m_emiter.primitive;
			// Built from the primitive rectangle, e.g. primitive (10, 20, 110, 60) gives X 10, Y
			// −60, width 100, height 40.
			this.emiterMaxSquare = new Rectangle(primitive.X, -primitive.Height, primitive.Width - primitive.X, primitive.Height - primitive.Y);
		}

		public bool update(GameTime dt, Microsoft.Xna.Framework.Rectangle camViewport)
		{
			this.mustDraw = false;
			bool result = false;
			ParticleGameEmiter emiter = this;
			float previousSpawn = this.lastFrameSpawn;
			TimeSpan elapsedGameTime = dt.ElapsedGameTime;
			// Counts the spawn timer down by the frame's elapsed milliseconds.
			emiter.lastFrameSpawn = previousSpawn - (float)elapsedGameTime.Milliseconds;
			// Spawns only when the timer has run out and the parent system's age lies between the
			// emitter's start and end times, inclusive.
			if (this.lastFrameSpawn <= 0f && this.m_SystemParent.m_age <= this.m_emiter.endTime && this.m_SystemParent.m_age >= this.m_emiter.startTime)
			{
				// Adds up to ParticlePerFrame particles but never beyond MaxParticleCount, e.g. 5
				// per frame with 18 alive and a cap of 20 adds 2.
				for (int i = 0; i < this.m_emiter.ParticlePerFrame; i++)
				{
					if (this.m_particleList.Count < this.m_emiter.MaxParticleCount)
					{
						this.m_particleList.Add(new GameParticle(this, new ParticuleInstance(this.m_emiter)));
						this.lastFrameSpawn = this.m_emiter.frameLimit;
					}
				}
			}
			// Returning true tells the caller this emitter has no live particles. It is checked
			// before this frame's updates, so particles that die now are reported as empty only on
			// the next call.
			if (this.m_particleList.Count == 0)
			{
				result = true;
			}
			else
			{
				// Particles whose update returns true are collected first and removed after the
				// loop, because the list cannot change while it is being enumerated.
				List<GameParticle> list = new List<GameParticle>();
				List<GameParticle>.Enumerator enumerator = this.m_particleList.GetEnumerator();
				while (enumerator.MoveNext())
				{
					GameParticle current = enumerator.Current;
					if (current.update(dt, camViewport))
					{
						list.Add(current);
					}
					else
					{
						this.mustDraw |= current.isinFrustrum;
					}
				}
				List<GameParticle>.Enumerator enumerator2 = list.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					GameParticle current2 = enumerator2.Current;
					this.m_particleList.Remove(current2);
				}
			}
			return result;
		}

		public void Draw(RenderManager rm)
		{
			if (this.mustDraw)
			{
				// Non-default blending is switched on for this emitter only and restored to
				// premultiplied alpha after drawing.
				if (this.m_emiter.m_fusionType != FusionType.MDL_PREMULTIPLIED_ALPHA)
				{
					this.SetRenderState(rm, this.m_emiter.m_fusionType);
				}
				AnimSpriteShaderBase animSpriteShaderBase = rm.ShaderManager.m_currentShader as AnimSpriteShaderBase;
				rm.SetDeviceTexture(this.m_emiter.m_sprite);
				rm.ShaderManager.CheckSetTexture();
				// Sprite sheet setup, e.g. a 4 by 2 frame grid gives a wrap ratio of (0.25, 0.5),
				// so each quad samples one frame.
				animSpriteShaderBase.m_animRate = this.m_emiter.FramRate * 60f;
				animSpriteShaderBase.m_frameCount = new Vector2((float)this.m_emiter.WidthCount, (float)this.m_emiter.HeigthCount);
				Vector2 vZ = new Vector2((float)this.m_emiter.WidthCount, (float)this.m_emiter.HeigthCount);
				rm.TexQuadRenderer.m_wrapRatio = new Vector2(1f / vZ.X, 1f / vZ.Y);
				List<GameParticle>.Enumerator enumerator = this.m_particleList.GetEnumerator();
				while (enumerator.MoveNext())
				{
					GameParticle current = enumerator.Current;
					current.Draw(rm);
				}
				if (this.m_emiter.m_fusionType != FusionType.MDL_PREMULTIPLIED_ALPHA)
				{
					this.SetRenderState(rm, FusionType.MDL_PREMULTIPLIED_ALPHA);
				}
			}
		}

		public Vector2 getStartPosition()
		{
			// A following emitter reports a zero start, so positions stay relative to the parent.
			if (this.m_emiter.m_followParent)
			{
				return Vector2.Zero;
			}
			return this.m_SystemParent.getStartPosition();
		}

		public float getStartAngle()
		{
			if (this.m_emiter.m_followParent)
			{
				return 0f;
			}
			return this.m_SystemParent.getStartAngle();
		}

		public Rectangle getBoundingRect()
		{
			Vector2 drawPos = this.getDrawPos();
			Rectangle result = new Rectangle((int)drawPos.X + this.emiterMaxSquare.X, (int)drawPos.Y + this.emiterMaxSquare.Y, this.emiterMaxSquare.Width, this.emiterMaxSquare.Height);
			return result;
		}

		public Vector2 getDrawPos()
		{
			// Four cases by the emitter and system followParent flags. Both following adds only
			// the local offset, and emitter only adds the actor's current position. System only
			// swaps the actor's current position for its start position, and neither adds the
			// actor's start position. Without an actor, the system's draw position is returned as
			// is.
			Vector2 drawPos = this.m_SystemParent.getDrawPos();
			if (this.m_emiter.m_followParent)
			{
				if (this.m_SystemParent.m_system.m_followParent)
				{
					if (this.m_SystemParent.m_ActorParent != null)
					{
						return drawPos + this.position;
					}
				}
				else if (this.m_SystemParent.m_ActorParent != null)
				{
					return drawPos + this.m_SystemParent.m_ActorParent.gameposition + this.position;
				}
			}
			else if (this.m_SystemParent.m_system.m_followParent)
			{
				if (this.m_SystemParent.m_ActorParent != null)
				{
					return drawPos - this.m_SystemParent.m_ActorParent.gameposition + this.m_SystemParent.m_ActorParentStartPosition + this.position;
				}
			}
			else if (this.m_SystemParent.m_ActorParent != null)
			{
				return drawPos + this.position + this.m_SystemParent.m_ActorParentStartPosition;
			}
			return drawPos;
		}

		public void SetRenderState(RenderManager rm, FusionType fusion)
		{
			rm.SetRenderState(fusion);
		}

		public float getRotation()
		{
			float num = this.m_SystemParent.m_systemGloblaRotation;
			// A following emitter counter-rotates by the actor's angle.
			if (this.m_emiter.m_followParent && this.m_SystemParent.m_ActorParent != null)
			{
				num += -this.m_SystemParent.m_ActorParent.angle;
			}
			return num;
		}

		public void reset()
		{
			// Drops all particles; the spawn timer is left as it is.
			this.m_particleList.Clear();
		}
	}
}
