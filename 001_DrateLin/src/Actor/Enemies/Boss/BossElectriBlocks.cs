/*
 * A physics block that fades in through the apparition shader over its first 200 ms and, when
 * broken, plays a sound and a burst particle and flags itself for removal.
 */
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Actor.Gameobject;
using DrateLin.Engine.Shader.Shaders;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Enemies.Boss
{
    class BossElectriBlocks : B2GameObject
    {
        /// <summary>
        /// Milliseconds of game time since creation, summed in update and read only by
        /// setShaderParams.
        /// </summary>
        int lifetime = 0;
        public string burstName;

        public BossElectriBlocks(PhysicObject obj, LevelContainer l)
            : base(obj, l)
        {

        }

        public override void update(GameTime dt)
        {
            lifetime += dt.ElapsedGameTime.Milliseconds;
            base.update(dt);
        }

        protected override void setShaderParams(RenderManager rm)
        {
            ShaderApparitionTelecran shader = rm.ShaderManager.m_currentShader as ShaderApparitionTelecran;
            if (shader != null)
            {
                // Maps lifetime to 1 at spawn, 0.5 at 100 ms and 0 from 200 ms on.
                shader.apparitionTimer = 1 - MathHelper.Clamp((5 * lifetime) / 1000f, 0f, 1f);
            }
            base.setShaderParams(rm);
        }
        public override string getShaderName()
        {
            return "shaderapparitiontelecran";
        }

        public void onbreakblock()
        {
            AudioEngine.PlayFx("Environnement", "Breakable", false);
            po.ToRemove = true;
            // burstName must be set before this call; the burst is placed relative to gameposition
            // and this block is passed along with it.
            Vector2 pos = GetCenterPosition() - gameposition;
            ParticleManager.PlayParticle(burstName, pos, this);
                
        }
        
    }
}
