/*
 * Runs the in-level heads-up display. One Scaleform movie, loaded in the constructor, shows the
 * pollen score, three pet slots and the active player. A row of "helys" indicators is drawn on its
 * own as shader quads. Each frame, update pushes changes to the movie only when dirty flags or a
 * changed pollen count call for it, keeps the helys list matched to the level's wing count,
 * rescales the movie and advances it; draw then renders the movie and the quads. clear must run
 * before setPetToHud or unlockPet, since they index pet slots 0 to 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScaleformNet;
using Microsoft.Xna.Framework;
using DrateLin.Engine.Shader.Shaders;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor;
using ToMapEditor.Tools;

namespace DrateLin.Engine.UI
{
    /// <summary>
    /// UI Class for the Game
    /// </summary>
    public class Hud : IDisposable
    {
        /// <summary>
        /// Holds every loaded movie. m_Hud is its first entry, and Dispose releases each one.
        /// </summary>
        private List<GFXInstance> m_hudDico = new List<GFXInstance>();
        public GFXInstance m_Hud;
        private UIManager UiManager;
        public List<int> m_petsFounds = new List<int> { };
        private bool petDirty = false;
        private bool hudIsDirty = false;
        /// <summary>
        /// Last pollen count written to the movie. -1 makes the next update resend the score unless
        /// the level count is also -1.
        /// </summary>
        public int currentnbPollen = -1;

        /// <summary>
        /// One entry per wing indicator, capped at six by updateHelysState. In draw, each entry
        /// supplies the trans and transpeed shader parameters.
        /// </summary>
        public List<HelysHUD> m_helysHudList = new List<HelysHUD>();

        public Hud(UIManager uim)
        {
            UiManager = uim;
            m_hudDico.Add(GFXManager.LoadInstance(PathManager.GetContentPath("UI\\UI_buds_global.swf")));
            m_Hud = m_hudDico[0];
        }
        public void draw(RenderManager renderManager)
        {
            m_Hud.Render();
            renderManager.InitializeDraw();
			// The bulle shader is switched in only when there are indicators. With an empty list
			// the loop below does not run, so the cast result is not used.
			if(m_helysHudList.Count>0)
			{
            	renderManager.ShaderManager.SwitchShader("bulle", "Interface");
			}
            bulleShader tempShad = renderManager.ShaderManager.m_currentShader as bulleShader;

            float ratio = renderManager.Camera.m_actualRatio;
            // Top-left corner of the visible world area: camera centre minus half the screen
            // scaled by ratio and zoom, with Y negated. For example, position (500,300), screen
            // 1280x720, ratio 1 and zoom 2 give (180,-480).
            Vector3 decaladePos = new Vector3(renderManager.Camera.Position.X - renderManager.Camera.ScreenSize.X / (2 * ratio * renderManager.Camera.m_Zoom)
                                            , -renderManager.Camera.Position.Y - renderManager.Camera.ScreenSize.Y / (2 * ratio * renderManager.Camera.m_Zoom)
                                            , 0);

            foreach (HelysHUD helys in this.m_helysHudList)
            {
                tempShad.m_effect.Parameters["trans"].SetValue(helys.trans);
                tempShad.m_effect.Parameters["transpeed"].SetValue(helys.transSpeed);

                Texture2D texture = renderManager.Game.TextureManager.primitive;
                renderManager.SetDeviceTexture(texture);

                // Dividing by zoom keeps the on-screen size constant. At zoom 2 the quad is 24
                // world units wide.
                int size = (int)(48 / renderManager.Camera.m_Zoom);
                renderManager.TexQuadRenderer.Width = size;
                renderManager.TexQuadRenderer.Height = size;
                renderManager.TexQuadRenderer.rotation = 0f;
                renderManager.TexQuadRenderer.m_color = Color.White;
                // All indicators share this offset of (110,90)/zoom from the corner and differ
                // only in their shader parameters.
                renderManager.TexQuadRenderer.Position = new Vector3(110 / renderManager.Camera.m_Zoom,90 / renderManager.Camera.m_Zoom, 0) + decaladePos;
                renderManager.DrawTechnique("Interface");
            }
        }


        public void update(GameTime dt)
        {
            if (petDirty)
            {
                setPetToHud();
            }

            // The score is resent when the level's pollen count moves, or after switchPlayer
            // marked the hud dirty.
            if (currentnbPollen != UiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollen||hudIsDirty)
            {
                updateScoreState();
                hudIsDirty = false;
            }
            updateHelysState();
            SetGfxParams(UiManager.m_game.RenderManager);
            // Advance takes seconds. Milliseconds is only the millisecond component of the elapsed
            // time, so 16 ms becomes 0.016.
            m_Hud.Advance((float)dt.ElapsedGameTime.Milliseconds / 1000.0f);
        }

        private void setPetToHud()
        {
            // Each slot sends its index, its vignette number and whether that number is non-zero.
            // At least three entries are needed.
            for (int i = 0; i < 3; i++)
            {
                List<GFXValue> args = new List<GFXValue>();
                args.Add(new GFXValue(i));
                args.Add(new GFXValue(m_petsFounds[i]));
                args.Add(new GFXValue(m_petsFounds[i] != 0?true:false));
                m_Hud.Invoke("_root.setVisible", args);
                foreach (GFXValue arg in args)
                {
                    arg.Dispose();
                }         
            }
            this.petDirty = false;
        }


        protected void SetGfxParams(RenderManager renderManager)
        {
			Vector2 scale = Vector2.One * renderManager.Camera.m_resolutionRatioAndScale; 
            Vector2 pos = Vector2.Zero;
            m_Hud.SetRotation(0);
            m_Hud.SetScale(scale.X, scale.Y);
            m_Hud.SetPosition(pos.X, pos.Y);
        }

        private void updateHelysState()
        {
            int HelysNumber = UiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelWings;
            // At most one indicator is added per update, so a jump from 0 to 3 wings fills in over
            // three frames.
            if (HelysNumber > m_helysHudList.Count&&m_helysHudList.Count<6)
            {
                RenderManager renderManager = UiManager.m_game.RenderManager;
                float ratio = renderManager.Camera.m_actualRatio;
                Vector2 decaladePos = new Vector2(renderManager.Camera.Position.X - renderManager.Camera.ScreenSize.X / (2 * ratio * renderManager.Camera.m_Zoom)
                                                , -renderManager.Camera.Position.Y - renderManager.Camera.ScreenSize.Y / (2 * ratio * renderManager.Camera.m_Zoom));

                decaladePos = new Vector2(135, 110);
                // A particle burst at a fixed point marks each added indicator.
                UiManager.m_game.ParticleManager.PlayParticle("bulles_interface", decaladePos, (GameObject)null, 0, 3);
                
                m_helysHudList.Add(new HelysHUD());
            }
            // At most one indicator is removed per update, taken from the front of the list.
            if (HelysNumber < m_helysHudList.Count)
            {
                if (m_helysHudList.Count>0)
                    m_helysHudList.RemoveAt(0);
            }
        }
        
        private void updateScoreState()
        {
            this.currentnbPollen = UiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollen;
            // Formatted as current/max, e.g. "12/40".
            string score = UiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollen +"/"+ UiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollenMax;
            ScaleformNet.GFXValue gValue = new ScaleformNet.GFXValue(score);
            // The same value feeds both the text and its shadow, and it is disposed only after
            // both writes.
            m_Hud.SetVariable("_level0.scorePanel.scoreText.text", gValue);
            m_Hud.SetVariable("_level0.scorePanel.scoreTextShadow.text", gValue);
            gValue.Dispose();
        }

        public void switchPlayer(int id)
        {
            List<GFXValue> args = new List<GFXValue>();
            GFXValue argPosX = new GFXValue(id);
            args.Add(argPosX);
            m_Hud.Invoke("_root.switchPlayer", args);
            // After a player switch, the pets and the score are pushed again on the next update.
            this.petDirty = true;
            this.hudIsDirty = true;
            argPosX.Dispose();

        }

        public void clear()
        {
            // -1 forces the score to be resent. The three zero slots mean no pet found, which
            // setPetToHud sends as not visible.
            this.currentnbPollen = -1;
            m_petsFounds.Clear();
            for (int i = 0; i < 3; i++)
            {
                m_petsFounds.Add(0);
            }
            this.petDirty = false;
        }


        internal void unlockPet(int petID, int vignetteNum)
        {
            // petID must be 0 to 2 once clear has run. The dirty flag makes the next update push
            // the slots.
            m_petsFounds[petID] = vignetteNum;
            this.petDirty = true;
        }
        #region IDisposable
        /// <summary>
        /// With disposing false nothing is released. Only the movies in m_hudDico are disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Supprimer les autres état managés (objets managés).
                foreach (GFXInstance instance in m_hudDico)
                {
                    instance.Dispose();
                }
            }
        }

        public void Dispose()
        {
            // Ne changez pas ce code. Placez le code de nettoyage dans Dispose(bool disposing) ci-dessus.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
