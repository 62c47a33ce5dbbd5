/*
 * Simulates and draws one emitter particle, rebuilding its transform and tint from the emitter's
 * curves each frame. update advances age, flags the end once age reaches the instance's duration,
 * culls against the camera rectangle and, only for visible particles, calls getParentParam to
 * store rotation, scale, position and ARGB tint in the ParticuleInstance. Draw copies those stored
 * values into the quad renderer and animated-sprite shader, so it shows the last visible update;
 * drawPrimitive draws the culling box as a faint quad.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine.Shader.Shaders;
using NorleZa.ParticleSystem;
using NorleZa.ParticleEngine;
namespace DrateLin.Engine.ToMapParticule
{
    public class GameParticle
    {
        public ParticleGameEmiter m_EmiterParent;
        public ParticuleInstance m_instance;
        public Vector2 m_startPosition;
        public float m_startAngle;
        /// <summary>
        /// Written by update; when false, getParentParam is skipped and Draw returns without
        /// drawing.
        /// </summary>
        public bool isinFrustrum = true;
        /// <summary>
        /// Start position and angle are sampled from the parent once here, while the emitter's
        /// rotation and draw position are re-read every frame.
        /// </summary>
        public GameParticle(ParticleGameEmiter parent, ParticuleInstance p)
        {
            m_instance = p;
            m_EmiterParent = parent;
            m_startPosition = m_EmiterParent.getStartPosition();
            m_startAngle = m_EmiterParent.getStartAngle();

        }
        /// <summary>
        /// Returns true once age reaches m_instance.dure, yet a visible particle is still
        /// recomputed in that same call.
        /// </summary>
        public bool update(GameTime dt, Rectangle camViewport)
        {
            bool isEnded = false;
            m_instance.m_age += dt.ElapsedGameTime.Milliseconds;
            if (m_instance.m_age >= m_instance.dure)
            {
                isEnded = true;
            }

            // Clamped after the end test so curves are never sampled past particleLifeTime: with a
            // lifetime of 1000, an age of 1016 becomes 1000. The end test uses dure, a separate
            // field.
            m_instance.m_age = MathHelper.Clamp(m_instance.m_age, 0, m_EmiterParent.m_emiter.particleLifeTime);
            isinFrustrum = camViewport.Intersects(getBoundingRect());
            if (!isinFrustrum)
                return isEnded;
            getParentParam();
            return isEnded;
        }
        /// <summary>
        /// Emitter rectangle shifted by the position read through ParticleBaseItem plus
        /// m_startPosition; update culls with it and drawPrimitive draws it.
        /// </summary>
        Rectangle getBoundingRect()
        {
            Rectangle rect = m_EmiterParent.getBoundingRect();
            rect.X += (int)(((ParticleBaseItem)m_instance).position.X + m_startPosition.X);
            rect.Y += (int)(((ParticleBaseItem)m_instance).position.Y + m_startPosition.Y);
            return rect;
        }
        public void Draw(RenderManager rm)
        {
            if (!isinFrustrum)
                return;
            var rendObj = rm.TexQuadRenderer;

            rendObj.worldScaleVector = m_instance.WorldScale;
            float age = m_instance.m_age;
            int nbAnimFram = m_EmiterParent.m_emiter.HeigthCount * m_EmiterParent.m_emiter.WidthCount;
            if (!m_EmiterParent.m_emiter.loopAnim)
            {
                // For non-looping sheets, age is capped at 2 × frames × 16; a 4 by 2 sheet gives 8
                // frames and a cap of 256.
                int maxValue = 2 * nbAnimFram * 16;
                if (age > maxValue)
                    age = maxValue;
            }
            ((AnimSpriteShaderBase)rm.ShaderManager.m_currentShader).m_age = age / (2000 * m_EmiterParent.m_emiter.FramRate);
            var tmp = m_instance.m_teinte;
            rendObj.m_color = new Color(tmp.R, tmp.G, tmp.B, tmp.A);
            rendObj.Width = (int)m_instance.m_scale.X;
            rendObj.Height = (int)m_instance.m_scale.Y;
            rendObj.m_RotateCenter = m_instance.m_scale * m_EmiterParent.rotateCenter * m_instance.WorldScale;
            rendObj.rotation = -m_instance.m_rotation;
            var emitterDrawPos = m_EmiterParent.getDrawPos();

            rendObj.Position = new Vector3(m_startPosition.X + emitterDrawPos.X + m_instance.m_position.X, m_startPosition.Y + emitterDrawPos.Y + m_instance.m_position.Y, 0);
            rm.ShaderManager.setCurrentShaderParams();
            rm.DrawParticle();
            return;

        }

        /// <summary>
        /// Switches to the sprite shader and primitive texture, draws the bounding rectangle in
        /// white at 0.01 alpha with its pivot at the center, then switches to sprite_anim.
        /// </summary>
        public void drawPrimitive(RenderManager renderManager)
        {
            renderManager.ShaderManager.SwitchShader("sprite", "normal");

            var tex = renderManager.Game.TextureManager.primitive;

            renderManager.SetDeviceTexture(tex);

            renderManager.TexQuadRenderer.Width = getBoundingRect().Width;
            renderManager.TexQuadRenderer.Height = getBoundingRect().Height;
            renderManager.TexQuadRenderer.rotation = 0;
            renderManager.TexQuadRenderer.m_color = new Color(1, 1, 1, 0.01f);
            var val = new Vector2(getBoundingRect().Width, getBoundingRect().Height);
            renderManager.TexQuadRenderer.m_RotateCenter = val / 2;
            renderManager.TexQuadRenderer.Position = new Vector3(getBoundingRect().X, getBoundingRect().Y, 0);
            renderManager.DrawQuad(false);
            renderManager.ShaderManager.SwitchShader("sprite_anim", "normal");
        }
        public void getParentParam()
        {
            float ratioAge = m_instance.m_age / m_EmiterParent.m_emiter.particleLifeTime;
            // Reset first because checkSwichDirection multiplies WorldScale and the sign checks
            // below only set -1, so a flip from an earlier frame would otherwise carry over.
            m_instance.WorldScale = Vector2.One;
            var swichDirection = checkSwichDirection();

            var nbFrames = new Vector2(m_EmiterParent.m_emiter.WidthCount, m_EmiterParent.m_emiter.HeigthCount);
            float rotation = m_startAngle;
            {
                rotation += m_EmiterParent.getRotation();
            }
            // Each random part comes from getAleaRatio with this instance's own random value and
            // step fields, so particles sharing a curve can differ.
            float tmpRotation = m_EmiterParent.m_emiter.m_RotationCurve.getAleaRatio(m_instance.m_aleaRot, m_instance.m_aleaRotStep, ratioAge, m_instance.m_age);
            m_instance.m_rotation =
                  rotation
                + m_EmiterParent.m_emiter.m_RotationCurve.getValue(m_instance.m_age)
                + m_instance.m_rotatWorld
                + tmpRotation;

            Vector2 tmpScal = new Vector2(
                m_EmiterParent.m_emiter.m_ScaleXCurve.getAleaRatio(m_instance.m_aleaScaX, m_instance.m_aleaScaXStep, ratioAge, m_instance.m_age) * swichDirection.X,
                m_EmiterParent.m_emiter.m_ScaleYCurve.getAleaRatio(m_instance.m_aleaScaY, m_instance.m_aleaScaYStep, ratioAge, m_instance.m_age));

            // Curve values are percentages of one frame: a 256-pixel-wide sheet with 4 columns and
            // a curve sum of 100 gives 64 × 0.01 × 100 = 64.
            m_instance.m_scale = new Vector2(
                m_EmiterParent.m_emiter.m_sprite.Width * 1f / nbFrames.X * 0.01f *
                (m_EmiterParent.m_emiter.m_ScaleXCurve.getValue(m_instance.m_age) + tmpScal.X),
                m_EmiterParent.m_emiter.m_sprite.Height * 1f / nbFrames.Y * 0.01f *
                (m_EmiterParent.m_emiter.m_ScaleYCurve.getValue(m_instance.m_age) + tmpScal.Y)
                );

            // A negative size sets WorldScale to -1 on that axis and the product below makes it
            // positive, so -64 becomes 64; with a left-facing flip, 64 × (-1) × (-1) stays 64
            // while WorldScale.X stays -1.
            if (m_instance.m_scale.X < 0)
                m_instance.WorldScale.X = -1;
            if (m_instance.m_scale.Y < 0)
                m_instance.WorldScale.Y = -1;
            m_instance.m_scale *= m_instance.WorldScale * swichDirection;

            Vector2 rotCenter = m_EmiterParent.rotateCenter;
            // When mirrored, the pivot is measured from the other edge: rotateCenter.X 0.3 becomes
            // -0.7, and times WorldScale.X -1 the position shifts back by 0.7 of the width instead
            // of 0.3.
            if (m_instance.WorldScale.X < 0)
                rotCenter.X = m_EmiterParent.m_emiter.rotateCenter.X - 1;

            // The Y curve value is negated, but the random Y part added below is not.
            Vector2 m_currPos = new Vector2(m_EmiterParent.m_emiter.m_PositionXCurve.getValue(m_instance.m_age),
                                            -m_EmiterParent.m_emiter.m_PositionYCurve.getValue(m_instance.m_age));
            Vector2 tmp2 = new Vector2(
                 m_EmiterParent.m_emiter.m_PositionXCurve.getAleaRatio(m_instance.m_aleaPosX, m_instance.m_aleaPosXStep, ratioAge, m_instance.m_age),
                 m_EmiterParent.m_emiter.m_PositionYCurve.getAleaRatio(m_instance.m_aleaPosY, m_instance.m_aleaPosYStep, ratioAge, m_instance.m_age));
            m_currPos += tmp2;

            float width = m_EmiterParent.m_SystemParent.getOwnerSize().X;

            // Offsets are rotated by rotation plus m_rotatWorld; at angle 0 this reduces to (x ×
            // swichDirection.X, y), then the scaled pivot is subtracted.
            m_instance.m_position = new Vector2((float)((m_currPos.X * Math.Cos(rotation + m_instance.m_rotatWorld) * swichDirection.X + m_currPos.Y * Math.Sin(rotation + m_instance.m_rotatWorld)) - m_instance.m_scale.X * rotCenter.X * m_instance.WorldScale.X),
                                                (float)((m_currPos.Y * Math.Cos(rotation + m_instance.m_rotatWorld) - m_currPos.X * Math.Sin(rotation + m_instance.m_rotatWorld)) - m_instance.m_scale.Y * rotCenter.Y * m_instance.WorldScale.Y));

            // Each random tint part reads its own channel curve's random settings.
            float red = m_EmiterParent.m_emiter.m_RedCurve.getAleaRatio(m_instance.m_aleaRed, m_instance.m_aleaRedStep, ratioAge, m_instance.m_age);
            float green = m_EmiterParent.m_emiter.m_GreenCurve.getAleaRatio(m_instance.m_aleaGre, m_instance.m_aleaGreStep, ratioAge, m_instance.m_age);
            float alpha = m_EmiterParent.m_emiter.m_AlphaCurve.getAleaRatio(m_instance.m_aleaAlp, m_instance.m_aleaAlpStep, ratioAge, m_instance.m_age);
            float blue = m_EmiterParent.m_emiter.m_BlueCurve.getAleaRatio(m_instance.m_aleaBlu, m_instance.m_aleaBluStep, ratioAge, m_instance.m_age);

            // Channels use a 0 to 255 scale; each base plus random part is clamped then truncated,
            // so 250 + 20 gives 255.
            m_instance.m_teinte = System.Drawing.Color.FromArgb(
                                           (int)MathHelper.Clamp(m_EmiterParent.m_emiter.m_AlphaCurve.getValue(m_instance.m_age) + alpha, 0, 255),
                                               (int)MathHelper.Clamp(m_EmiterParent.m_emiter.m_RedCurve.getValue(m_instance.m_age) + red, 0, 255),
                                               (int)MathHelper.Clamp(m_EmiterParent.m_emiter.m_GreenCurve.getValue(m_instance.m_age) + green, 0, 255),
                                               (int)MathHelper.Clamp(m_EmiterParent.m_emiter.m_BlueCurve.getValue(m_instance.m_age) + blue, 0, 255));
            return;
        }

        /// <summary>
        /// Returns (-1, 1) and flips WorldScale.X only when the owning actor's physics object faces
        /// Left and the emitter follows its parent; without an owning actor it returns One.
        /// </summary>
        public Vector2 checkSwichDirection()
        {
            if (m_EmiterParent.m_SystemParent.m_ActorParent == null)
                return Vector2.One;
            if (((ToMapEditor.Selectable.DrawableSelectable)m_EmiterParent.m_SystemParent.m_ActorParent.po).m_direction == ToMapEditor.Selectable.Physicobject.Direction.Left && m_EmiterParent.m_emiter.m_followParent)
            {
                m_instance.WorldScale *= new Vector2(-1, 1);
                return new Vector2(-1, 1);
            }
            return Vector2.One;
        }
    }
}
