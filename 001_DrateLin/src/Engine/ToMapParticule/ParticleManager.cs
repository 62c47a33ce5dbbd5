using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using NorleZa.ParticleEngine;
using NorleZa.ParticleSystem;
using DrateLin.Actor;

namespace DrateLin.Engine.ToMapParticule
{
    /// <summary>
    /// Manager des système de particules du jeu
    /// </summary>
    public class ParticleManager
    {        
        /// <summary>
        /// Its ScaledViewport is passed to every particle system update, on all four layers.
        /// </summary>
        public GameCamera camera { get; private set; }

        /// <summary>
        /// Liste tous les systéme de particules possible en 0 : en arriere plan
        /// </summary>
        public List<ParticleGameSystem> m_BackgroundSystem = new List<ParticleGameSystem>();

        /// <summary>
        /// Liste tous les systéme de particules à ajouter au début du prochain update
        /// </summary>
        public List<ParticleGameSystem> m_BackgroundSystemToAdd = new List<ParticleGameSystem>();

        /// <summary>
        /// Liste tous les systéme de particules possible en 1 : au premier plan
        /// </summary>
        public List<ParticleGameSystem> m_FrontSystem = new List<ParticleGameSystem>();

        /// <summary>
        /// Liste tous les systéme de particules à ajouter au début du prochain update
        /// </summary>
        public List<ParticleGameSystem> m_FrontSystemToAdd = new List<ParticleGameSystem>();

        /// <summary>
        /// Liste tous les systéme de particules possible en 2 : tout devant
        /// </summary>
        public List<ParticleGameSystem> m_FirstFrontSystem = new List<ParticleGameSystem>();

        /// <summary>
        /// Liste tous les systéme de particules à ajouter au début du prochain update
        /// </summary>
        public List<ParticleGameSystem> m_FirstFrontSystemToAdd = new List<ParticleGameSystem>();

        /// <summary>
        /// Liste tous les systéme de particules possible en 3 : dans le hud
        /// </summary>
        public List<ParticleGameSystem> m_HudSystem = new List<ParticleGameSystem>();

        /// <summary>
        /// Liste tous les systéme de particules à ajouter au début du prochain update
        /// </summary>
        public List<ParticleGameSystem> m_HudToAdd = new List<ParticleGameSystem>();

        /// <summary>
        /// Lite tous les système de particules éditable contenu dans le psd
        /// </summary>
        public List<ParticleSystem> m_particleSyteme = new List<ParticleSystem>();

        /// <summary>
        /// Nombre de particule au total
        /// </summary>
        public int m_nbTicule;

        /// <summary>
        /// Save du systéme de particule
        /// </summary>
        public ParticleSaveData m_PSD;

        /// <summary>
        /// Position de la caméra en cours
        /// </summary>
        public Vector2 cameraPosition = Vector2.Zero;

        /// <summary>
        /// Constructeur basique
        /// </summary>
        public ParticleManager(string filename, TextureManager tm, GameCamera gc)
        {
            camera = gc;
            m_PSD = new ParticleSaveData();
            // The XML save replaces the object built on the previous line, and BindStructure
            // replaces the field's initial list with the editable systems it describes.
            m_PSD = ToMapEditor.Tools.XmlSerializable.LoadFromFile<ParticleSaveData>(filename);
            m_particleSyteme = m_PSD.BindStructure(m_PSD);
            foreach (ParticleSystem a in m_particleSyteme)
            {
                // Emitters are validated before their sprites are loaded.
                a.ValidateAllEmiters();
                foreach (ParticleEmiter b in a.m_emiters)
                {
                    // Only the part after the last backslash is kept, so "fx\smoke.png" loads
                    // "smoke.png". A name without a backslash is used as is.
                    string[] words = b.sprite.Split(new Char[] { '\\' });
                    string path = words[words.Length - 1];
                    b.m_sprite = tm.Load(path);
                }
            }
        }

        /// <summary>
        /// Ajoute des particules à la liste
        /// </summary>
        public void LoadParticleXmlFile(string filename, TextureManager tm)
        {
            ParticleSaveData psd = new ParticleSaveData();
            psd = ToMapEditor.Tools.XmlSerializable.LoadFromFile<ParticleSaveData>(filename);
            List<ParticleSystem> particleList = psd.BindStructure(psd);
            foreach (ParticleSystem a in particleList)
            {
                a.ValidateAllEmiters();
                foreach (ParticleEmiter b in a.m_emiters)
                {
                    string[] words = b.sprite.Split(new Char[] { '\\' });
                    string path = words[words.Length - 1];
                    b.m_sprite = tm.Load(path);
                }
                // Added after the constructor's systems. PlayParticle takes the first name match,
                // so a system with an already loaded name is never played.
                m_particleSyteme.Add(a);
            }
        }

        /// <summary>
        /// initialisation
        /// </summary>
        public void initialise()
        {
        }

        /// <summary>
        /// update des particules du premier plan
        /// </summary>
        /// <param name="dt"></param>
        public void update(GameTime dt)
        {
            // Systems queued by PlayParticle join the active list only here. The Draw methods read
            // only the active lists, so a system is not drawn before the next update.
            List<ParticleGameSystem> a = new List<ParticleGameSystem>();

            foreach (ParticleGameSystem toadd in m_FrontSystemToAdd)
            {
                m_FrontSystem.Add(toadd);
            }
            m_FrontSystemToAdd.Clear();

            // update returning true means the system is finished. Finished systems are removed
            // after the loop, because removing from a List inside its foreach throws
            // InvalidOperationException.
            foreach (ParticleGameSystem system in m_FrontSystem)
            {
                if (system.update(dt, camera.ScaledViewport))
                {
                    a.Add(system);
                }
            }

            foreach (ParticleGameSystem killThem in a)
            {
                m_FrontSystem.Remove(killThem);
            }
            // The background, first front and hud layers are updated with the same viewport, after
            // the front layer.
            updateScrollingTicule(dt, camera.ScaledViewport);
        }

        /// <summary>
        /// update d eparticules scroll systeme commun pour les 3 layers
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="camViewport"></param>
        private void updateScrollingTicule(GameTime dt, Rectangle camViewport)
        {
            foreach (ParticleGameSystem toadd in m_BackgroundSystemToAdd)
            {
                m_BackgroundSystem.Add(toadd);
            }
            m_BackgroundSystemToAdd.Clear();

            foreach (ParticleGameSystem toadd in m_FirstFrontSystemToAdd)
            {
                m_FirstFrontSystem.Add(toadd);
            }
            m_FirstFrontSystemToAdd.Clear();

            foreach (ParticleGameSystem toadd in m_HudToAdd)
            {
                m_HudSystem.Add(toadd);
            }
            m_HudToAdd.Clear();

            // One kill list serves all three layers. Remove on a list that does not hold the
            // system has no effect.
            List<ParticleGameSystem> killThem = new List<ParticleGameSystem>();

            foreach (ParticleGameSystem system in m_BackgroundSystem)
            {
                if (system.update(dt, camViewport))
                {
                    killThem.Add(system);
                }
            }
            foreach (ParticleGameSystem system in m_FirstFrontSystem)
            {
                if (system.update(dt, camViewport))
                {
                    killThem.Add(system);
                }
            }
            foreach (ParticleGameSystem system in m_HudSystem)
            {
                if (system.update(dt, camViewport))
                {
                    killThem.Add(system);
                }
            }

            foreach (ParticleGameSystem killer in killThem)
            {
                m_BackgroundSystem.Remove(killer);
                m_FirstFrontSystem.Remove(killer);
                m_HudSystem.Remove(killer);
            }
        }

        /// <summary>
        /// Affichage du layer Background des particules
        /// </summary>
        /// <param name="rm"></param>
        public void DrawBack(RenderManager rm)
        {
            // setupDone is true while setup is still pending. The shader and render state are set
            // once, before the first system, and not at all when the layer is empty.
            bool setupDone = true;
            cameraPosition = rm.Camera.Position;
            // Only DrawBack resets the counter. GetDrawParticleCount also resets and recounts it.
            m_nbTicule = 0;
            foreach (ParticleGameSystem system in m_BackgroundSystem)
            {
                if (setupDone)
                {
                    setupDone = false;
                    SetDrawParticlesParams(rm);
                }
                system.Draw(rm);
            }
        }

        /// <summary>
        /// Affichage du layer front des particules
        /// </summary>
        /// <param name="rm"></param>
        public void DrawFront(RenderManager rm)
        {
            bool setupDone = true;
            cameraPosition = rm.Camera.Position;
            foreach (ParticleGameSystem system in m_FrontSystem)
            {
                if (setupDone)
                {
                    setupDone = false;
                    SetDrawParticlesParams(rm);
                }
                system.Draw(rm);
            }
        }

        /// <summary>
        /// Affichage du layer FirstFront des particules
        /// </summary>
        /// <param name="rm"></param>
        public void DrawFirstFront(RenderManager rm)
        {
            cameraPosition = rm.Camera.Position;
            bool setupDone = true;
            foreach (ParticleGameSystem system in m_FirstFrontSystem)
            {
                if (setupDone)
                {
                    setupDone = false;
                    SetDrawParticlesParams(rm);
                }
                system.Draw(rm);
            }
        }

        /// <summary>
        /// Affichage du layer hud des particules
        /// </summary>
        /// <param name="rm"></param>
        public void DrawHud(RenderManager rm)
        {
            bool setupDone = true;
            cameraPosition = rm.Camera.Position;
            foreach (ParticleGameSystem system in m_HudSystem)
            {
                if (setupDone)
                {
                    setupDone = false;
                    SetDrawParticlesParams(rm);
                }
                system.Draw(rm);
            }
        }

        private void SetDrawParticlesParams(RenderManager rm)
        {
            // The technique is set before setCurrentShaderParams and applyTransition is turned
            // off, so the parameters go to the particle shader without a transition.
            rm.ShaderManager.SwitchShader("sprite_anim", "normal");
            rm.ShaderManager.applyTransition = false;
            rm.ShaderManager.setCurrentShaderParams();
            setPremulRenderState(rm);
        }

        public void setPremulRenderState(RenderManager rm)
        {
            // Particle sprites are drawn with the premultiplied blend mode.
            rm.SetRenderState(FusionType.Premultiplied);
        }

        public void loadPSD(string filename)
        {
        }

        /// <summary>
        /// Envois une particule dans les nuages gazeux dont personne ne revient
        /// </summary>
        public void forceKillParticle(ParticleGameSystem system)
        {            
            // A null system is ignored, so the null returned by PlayParticle for an unknown name
            // can be passed here. The system leaves its list when its update returns true.
            if (system != null)
            {       
                system.m_forceKillSystem = true;
            }
        }

        /// <summary>
        /// Envois une particule dans les nuages gazeux dont personne ne revient immediatement
        /// </summary>
        public void instantKillSystem(ParticleGameSystem system)
        {
            if (system != null)
            {
                system.m_instantKill = true;
            }
        }


        /// <summary>
        /// play a particle system in the particle manager (front layer)
        /// </summary>
        /// <param name="name">name of the system</param>
        /// <param name="position">position of the root emittter</param>
        /// <returns>ParticleGameSystem</returns>
        public ParticleGameSystem PlayParticle(string name, Vector2 position)
        {
            // Overload chain: two arguments, then three, then four, always on the front layer.
            return PlayParticle(name, position, null);
        }

        /// <summary>
        /// play a particle system in the particle manager (front layer)
        /// </summary>
        /// <param name="name">name of the system</param>
        /// <param name="position">position of the root emittter</param>
        /// <param name="parent">GameObject to bind to the particle</param>
        /// <returns>ParticleGameSystem</returns>
        public ParticleGameSystem PlayParticle(string name, Vector2 position, GameObject parent)
        {
            // With four arguments C# picks the four-parameter overload over the one with an
            // optional layer, so only an explicit layer reaches the layered version.
            return PlayParticle(name, position, parent, 0f);
        }

        /// <summary>
        /// play a particle system in the particle manager (front layer)
        /// </summary>
        /// <param name="name">name of the system</param>
        /// <param name="position">position of the root emittter</param>
        /// <param name="parent">GameObject to bind to the particle</param>
        /// <param name="rotation">rotation des emiters</param>
        /// <returns>ParticleGameSystem</returns>
        public ParticleGameSystem PlayParticle(string name, Vector2 position, GameObject parent, Single rotation)
        {
            foreach (ParticleSystem system in m_particleSyteme){
                // String.CompareTo compares with the current culture. The first match in load
                // order wins, and null is returned when no name matches.
                if(system.name.CompareTo(name) == 0){
                    ParticleGameSystem particleGameSys = new ParticleGameSystem(this, system, position, parent, rotation);
                    m_FrontSystemToAdd.Add(particleGameSys);
                    return particleGameSys;
                }
            }
            return null;
        }

        /// <summary>
        /// play a particle system in the particle manager (front layer)
        /// </summary>
        /// <param name="name">name of the system</param>
        /// <param name="position">position of the root emittter</param>
        /// <param name="parent">GameObject to bind to the particle</param>
        /// <param name="rotation">rotation des emiters</param>
        /// <param name="layer">layer dans lequel placer la particule (0 : background, 1 : normale, 2 : first, 3 : hud)</param>
        /// <returns>ParticleGameSystem</returns>
        public ParticleGameSystem PlayParticle(string name, Vector2 position, GameObject parent, Single rotation, int layer = 1)
        {
            foreach (ParticleSystem system in m_particleSyteme){
                if(system.name.CompareTo(name) == 0){
                    ParticleGameSystem particleGameSys = new ParticleGameSystem(this, system, position, parent, rotation);
                    // 0 background, 1 front, 2 first front, 3 hud. Any other value goes to the
                    // front layer.
                    switch (layer)
                    {
                        case 0:
                            m_BackgroundSystemToAdd.Add(particleGameSys);
                            break;
                        case 1:
                            m_FrontSystemToAdd.Add(particleGameSys);
                            break;
                        case 2:
                            m_FirstFrontSystemToAdd.Add(particleGameSys);
                            break;
                        case 3:
                            m_HudToAdd.Add(particleGameSys);
                            break;
                        default :
                            m_FrontSystemToAdd.Add(particleGameSys);
                            break;
                    }
                    return particleGameSys;
                }
            }
            return null;
        }

        /// <summary>
        /// tue toutes les particules
        /// </summary>
        public void reset()
        {
            // Only the active lists are reset. Systems still waiting in the ToAdd lists survive
            // and are added at the next update.
            foreach (ParticleGameSystem system in m_FrontSystem){
                system.reset();
            }
            m_FrontSystem.Clear();
            foreach (ParticleGameSystem system in m_FirstFrontSystem){
                system.reset();
            }
            m_FirstFrontSystem.Clear();
            foreach (ParticleGameSystem system in m_BackgroundSystem){
                system.reset();
            }
            m_BackgroundSystem.Clear();
            foreach (ParticleGameSystem system in m_HudSystem)
            {
                system.reset();
            }
            m_HudSystem.Clear();
        }

        /// <summary>
        /// Renvoi le nombre de particules dans les systeme d'emetteur affcihés
        /// </summary>
        /// <returns></returns>
        public int GetDrawParticleCount()
        {
            // Counts only front-layer particles marked as in the frustum, and overwrites the value
            // set in DrawBack.
            m_nbTicule = 0;
            foreach(ParticleGameSystem mySystem in m_FrontSystem){
                foreach (ParticleGameEmiter myEmiter in mySystem.m_emiterList)
                {
                    foreach (GameParticle myParticle in myEmiter.m_particleList)
                    {
                        if (myParticle.isinFrustrum)
                            m_nbTicule++;
                    }
                }
            }
            return m_nbTicule;
        }

    }
}
