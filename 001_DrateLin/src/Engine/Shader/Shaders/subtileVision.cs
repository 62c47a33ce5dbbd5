/*
 * Screen-space shader wrapper that follows the player and the camera. SetParams runs the base
 * setup and then pushes a noise texture, the player's normalized screen position, the camera
 * offset, a vertical distance measure, the fade value, the timer and the transition value. While
 * m_applyButter is true, both technique lookups return the beurage technique instead of searching
 * or deferring to the base.
 */
using System;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine.Shader.Shaders;
using NorleZa.ParticleEngine;


namespace DrateLin.Engine.Shader.Shaders
{
    class subtileVision : ShaderBase
    {
        public Texture2D m_bulletteTex;

        public EffectTechnique beurage = null;
        public EffectTechnique challenge = null;

        /// <summary>
        /// Read on every call, so the parameters always use the game's current camera.
        /// </summary>
        private GameCamera camera
        {
            get { return LevelLoader.Game.Camera; }
        }

        public float fadeTime;

        public bool m_applyButter;

        

        public subtileVision()
        {
            m_defaultTechniqueName = "juste_subtile";

        }

        public override void SetParams()
        {
            base.SetParams();
            setNoiseTextureParam();
            setCenter();
            setWorldPosition();
            setFlynDistance();
            m_effect.Parameters["fade"].SetValue(fadeTime);
            m_effect.Parameters["fTime0_X"].SetValue(m_timer);
            m_effect.Parameters["transition"].SetValue(transition);

        }

        public void setFlynDistance()
        {
            // hitpos is the camera's negated Y relative to garbagePosition.Y, shifted by
            // garbageSize.Y, and is then scaled by one 720-pixel screen height at the current
            // zoom. For example, hitpos 360 at zoom 1 gives 0.5, and the absolute value keeps the
            // result non-negative.
            float distanceFlyn = LevelLoader.getPlayer().gameposition.Y - LevelLoader.garbagePosition.Y + LevelLoader.garbageSize.Y;
            float hitpos = -camera.Position.Y - LevelLoader.garbagePosition.Y + LevelLoader.garbageSize.Y;
            distanceFlyn = Math.Abs(hitpos / (720 * LevelLoader.Game.Camera.m_Zoom));
            m_effect.Parameters["hitDistance"].SetValue(distanceFlyn);
        }

        public void setNoiseTextureParam()
        {
            m_effect.Parameters["boulettes_Tex"].SetValue(m_bulletteTex);
        }

        public void resetFade()
        {
            fadeTime = 1f;
        }

        public void setCenter()
        {
                // Maps the player's centre into 0..1 screen coordinates around 0.5. A player
                // exactly at the camera X gives 0.5, and a player at half a viewport width
                // (Width/zoom/2) to the right gives 0.75.
                Vector2 flynPosition = new Vector2(0.5f - (camera.Position.X - LevelLoader.getPlayer().GetCenterPosition().X) / (2 * camera.Viewport.Width / camera.m_Zoom), 0.5f - (-camera.Position.Y - LevelLoader.getPlayer().GetCenterPosition().Y) / (2 * camera.Viewport.Height / camera.m_Zoom));
                m_effect.Parameters["flyn_position"].SetValue(flynPosition);
 
        }

        public void setWorldPosition()
        {
            m_effect.Parameters["offset"].SetValue(camera.Position);
        }

        /// <summary>
        /// Buttered mode short-circuits to beurage, which is null unless assigned from outside.
        /// Otherwise an exact name match returns at once, a technique named m_defaultTechniqueName
        /// found anywhere in the scan is the fallback, and null comes back if neither exists.
        /// </summary>
        public override EffectTechnique GetTechnique(string name)
        {
            if (m_applyButter)
            {
                return beurage;
            }
            else
            {
                EffectTechnique defaultShader = null;
                foreach (EffectTechnique t in m_effect.Techniques)
                {
                    if (t.Name.CompareTo(name) == 0)
                    {
                        return t;
                    }
                    else if (t.Name.CompareTo(m_defaultTechniqueName) == 0)
                    {
                        defaultShader = t;
                    }
                }
                return defaultShader;
            }
        }

        public override EffectTechnique GetTechnique(bool wireframe)
        {
            if (m_applyButter)
            {
                return beurage;
            }
            else
            {
                return base.GetTechnique(wireframe);
            }
        }
    }
}
