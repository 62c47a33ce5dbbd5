/*
 * Shader using the "challenge" technique. Each time its parameters are set, it passes hitDistance:
 * the player's vertical distance to the garbage object, scaled by 720 times the camera zoom.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
namespace DrateLin.Engine.Shader.Shaders
{
    class ChallengeShader : ShaderBase
    {
        GameCamera camera;

        public ChallengeShader()
        {
            m_defaultTechniqueName = "challenge";
        }

        public override LevelContainer LevelLoader
        {
            get
            {
                return base.LevelLoader;
            }
            set
            {
                // The camera is cached here, so LevelLoader must be set before SetParams runs.
                base.LevelLoader = value;
                camera = LevelLoader.Game.Camera;
            }
        }
        public override void SetParams()
        {
            base.SetParams();
            setFlynDistance();
        }

        public void setFlynDistance()
        {
            // Computed as (player Y − garbage Y) + garbage height, e.g. 1000 − 400 + 200 = 800.
            // With zoom 1 this gives 800 / 720 ≈ 1.11.
            float distance = LevelLoader.getPlayer().gameposition.Y - LevelLoader.garbagePosition.Y +
                LevelLoader.garbageSize.Y;
            distance = Math.Abs(distance / (720 * camera.m_Zoom));
            m_effect.Parameters["hitDistance"].SetValue(distance);
        }
    }
}
