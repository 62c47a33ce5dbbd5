/*
 * Places an invisible, immovable game object at its editor bounds and starts an ambient particle
 * effect and sound from it. intialise centres the object, sets its filter bits and calls
 * PlayEffect. unload kills the particle system that PlayEffect stored and clears the emitters.
 * ParticleName, soundName and soundGroupe are read only in PlayEffect, so they must be set before
 * intialise.
 */
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using NorleZa;
using DrateLin.Engine.ToMapParticule;

namespace DrateLin.Actor.Gameobject
{
    class EnvironnementParticle : GameObject
    {
        private ParticleGameSystem particle;
          
        public EnvironnementParticle(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            po.m_canMove = false;
            m_visible = false;
        }

        public override void intialise()
        {
            base.intialise();

            // The centre uses X plus half the width and Y minus half the height: an AABB at (100,
            // 200) sized 40 by 60 gives (120, 170).
            setCenterPosition(new Vector2(po.getAABB().X + po.getAABB().Width / 2, po.getAABB().Y - po.getAABB().Height / 2));
            m_fixture._filter.categoryBits = 0x200;
            m_fixture._filter.maskBits = 0x100;

            PlayEffect();
        }
        public string ParticleName;
        public string soundName;
        public string soundGroupe; 
        public void PlayEffect()
        {
            // Back maps to draw layer 0, Front to 2 and any other layer to 1.
            int layerId = 1;
            if (po.m_layer == ToMapEditor.Selectable.Layer.Back) { layerId = 0; }
            if (po.m_layer == ToMapEditor.Selectable.Layer.Front) { layerId = 2; }

            // The handle is kept so killMe can stop this system later; with no name it stays
            // unset.
            if (!string.IsNullOrEmpty(ParticleName)) particle = ParticleManager.PlayParticle(ParticleName, po.position, null, po.rotation, layerId);
            if(!string.IsNullOrEmpty(soundName) && !string.IsNullOrEmpty(soundGroupe)) playSound(soundGroupe, soundName);
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
        }

        public override void unload(TextureManager textureManager)
        {
            base.unload(textureManager);
            killMe();
        }

        public void killMe()
        {
            ParticleManager.forceKillParticle(particle);
            clearEmiter();
        }
    }
}
