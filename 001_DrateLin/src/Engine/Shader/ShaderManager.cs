/*
 * Compiles and owns every effect the renderer uses, keyed by lowercased name and wrapped in a
 * ShaderBase subclass. The constructor loads them all at once; after that "sprite" is both the
 * current and the default effect. SwitchShader or ResetDefault choose the current shader and
 * technique, and they push the camera's view-projection into its "matVP" parameter. Drawing code
 * then sets the sprite texture lazily through CheckSetTexture and per-sprite values through
 * applyParameter. Update passes the total game time to every loaded shader each frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine.Shader.Shaders;
using ToMapEditor.Tools;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Shader
{
    using Effect = Microsoft.Xna.Framework.Graphics.Effect;
    public class ShaderManager
    {
        #region FlynCompilerIncludeHandler

        public class FlynCompilerIncludeHandler : CompilerIncludeHandler
        {
            #region CompilerIncludeHandler Members

            /// <summary>
            /// Resolves #include files during effect compilation. Relative names are looked up
            /// under the Effects content folder, and a missing file gives null.
            /// </summary>
            public override System.IO.Stream Open(CompilerIncludeHandlerType includeType, string filename)
            {
                if (!System.IO.Path.IsPathRooted(filename))
                    filename = PathManager.GetContentPath("Effects\\" + filename);

                if(System.IO.File.Exists(filename))
                {
                    return new System.IO.StreamReader(filename).BaseStream;
                }

                return null;
            }

            #endregion
        }
        #endregion

        #region Fields
        RenderManager _rm;

        /// <summary>
        /// Set by the Texture setter and cleared once CheckSetTexture has uploaded the texture to
        /// "SpriteTex".
        /// </summary>
        public bool needSetTexture;
        public Dictionary<string, ShaderBase> m_effectDictionary = new Dictionary<string,ShaderBase>();
        Effect m_effect = null;
        Texture2D m_texture;
        bool m_applyTransition = false;

        public ShaderBase m_currentShader;
        /// <summary>
        /// The compiled "sprite" effect, which ResetDefault restores.
        /// </summary>
        Effect m_Defaulteffect = null;
        GraphicsDevice m_device;
        Texture2D noiseTexCA4;
        #endregion



        public Texture2D Texture
        {
            get { return m_texture; }
            set
            {
                // Any assignment, even of the same texture, marks the texture for upload on the
                // next CheckSetTexture.
                needSetTexture = true;
                if(value != m_texture)
                {
                    needSetTexture = true;
                    m_texture = value;
                }
            }
        }

        public bool applyTransition
        {
            get { return m_applyTransition; }
            set { m_applyTransition = value; }
        }
        public void SwitchShader(String shaderName, String techName)
        {
            // Stored names are lowercase, so this fast path only hits for a lowercase name.
            // "Sprite" misses it, but the lookup below still finds the same shader. The fast path
            // refreshes parameters and technique only; it neither resets matVP nor copies
            // applyTransition.
            if (shaderName.CompareTo(m_currentShader.name) == 0)
            {
                m_currentShader.SetParams();
                m_effect.CurrentTechnique = m_currentShader.GetTechnique(techName);
                return;
            }

            ShaderBase s = GetShader(shaderName);
            if (s != null)
            {
                m_effect = s.m_effect;
                m_currentShader = s;
                GameCamera camera = RenderManager.Camera;
                m_effect.Parameters["matVP"].SetValue(camera.ViewProj);
                setCurrentShaderParams();
                EffectTechnique tech = m_currentShader.GetTechnique(techName);
                // A missing technique only records an error message; the null technique is still
                // assigned below.
                if (tech == null)
                {
                    RenderManager.Game.ErrorString = "Le couple " + shaderName + "//" + techName + " n'existe pas.";
                }

                m_effect.CurrentTechnique = tech;
                
            }
            else 
            { 
                // If the shader is unknown, the current shader and effect stay unchanged.
                RenderManager.Game.ErrorString = "shader not found-> "+shaderName;    
            }
            
            
        }

        public ShaderBase getShader(String shaderName)
        {
            ShaderBase s = GetShader(shaderName.ToLowerInvariant());
            return s;
        }


        public void setCurrentShaderParams()
        {
            // The transition flag is copied before SetParams so the shader can use it when it sets
            // its parameters.
            m_currentShader.m_applyTransition = m_applyTransition;
            m_currentShader.SetParams();
        }

        /// <summary>
        /// Compiles the named .fx file from the Effects content folder with debug options, then
        /// builds a runtime Effect from the compiled code. The shader is registered under the
        /// lowercased dictionaryName; Dictionary.Add throws if that name is already present.
        /// </summary>
        public T LoadEffect<T>(string ShaderName,string dictionaryName,Texture2D noisetex)
            where T:ShaderBase,new()
        {
            T shader = new T();
            shader.LevelLoader = RenderManager.Game.LevelContainer;
            shader.name = dictionaryName.ToLowerInvariant();
            using(FlynCompilerIncludeHandler h = new FlynCompilerIncludeHandler())
            {
                using(System.IO.StreamReader sr = System.IO.File.OpenText(PathManager.GetContentPath("Effects\\" + ShaderName)))
                {
                    CompiledEffect ce = Effect.CompileEffectFromFile(sr.BaseStream,null,h,CompilerOptions.Debug,TargetPlatform.Windows);
                    shader.m_effect = new Effect(m_device,ce.GetEffectCode(),CompilerOptions.None,null);
                }
            }

            shader.m_noiseTex = noisetex;
            m_effectDictionary.Add(shader.name, shader);
            return shader;
        }

        public void LoadAllShaders()
        {
            // Clearing first lets a reload register the same names again without Add throwing.
            m_effectDictionary.Clear();
            TextureManager tx = RenderManager.Game.TextureManager;
            noiseTexCA4 = tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\noise.png"));
            backgroundShader s = LoadEffect<backgroundShader>("Sprite.fx","sprite",noiseTexCA4);
            // The first effect loaded becomes both the current and the default one, so m_effect is
            // never null after construction.
            m_currentShader = s;
            m_effect = m_Defaulteffect = m_currentShader.m_effect;
            
            backgroundBGShader bgsb = LoadEffect<backgroundBGShader>("SpriteBG.fx", "spritebg", noiseTexCA4);
            backgroundShader sb = LoadEffect<backgroundShader>("ShapeSprite.fx", "shape",noiseTexCA4);
            LoadEffect<backgroundShader>("ShapeHit.fx", "shapehit", noiseTexCA4);
            LoadEffect<BorderShader>("border.fx", "border", noiseTexCA4);
            LoadEffect<ChallengeShader>("challenge.fx", "challenge", noiseTexCA4);
            LoadEffect<FlashFX>("flash.fx", "flash", noiseTexCA4);
            LoadEffect<AnimSpriteShaderBase>("Sprite_anim.fx", "sprite_anim", noiseTexCA4);
            LoadEffect<ShaderBase>("HitZone.fx", "hitzone", noiseTexCA4);
            LoadEffect<ShaderApparitionTelecran>("telecran_blocks.fx", "shaderapparitiontelecran", noiseTexCA4);
            
            subtileVision sv = LoadEffect<subtileVision>("GlobalSubtilShader.fx", "subtile", noiseTexCA4);
            sv.m_bulletteTex = tx.Load(PathManager.GetAppPath("Content\\Textures\\EffectTextures\\boulettes.png"));
            // The blur (MyBlurEffect) draws the scene with this technique.
            sv.beurage = sv.m_effect.Techniques["beurage"];

            CollectibleScoreShader csp = LoadEffect<CollectibleScoreShader>("collectibles_score.fx", "score", noiseTexCA4);
            csp.boule = tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\collectibles_score_boule.png"));
            csp.poile = tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\collectibles_score_poils.png"));

            bulleShader bs = LoadEffect<bulleShader>("bulles.fx","bulle",noiseTexCA4);
            bs.bulletex = tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\bulle.png"));
            
            // The two slot shaders share slot_noise instead of the common noise texture; appel and
            // freeflying pass their own textures in the noise slot.
            Texture2D slotnoise = tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\slot_noise.png"));

            bulleAncreShader b1 = LoadEffect<bulleAncreShader>("slot_reversible.fx", "slotReversible", slotnoise);
            b1.slot = tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\slot_reversible.png"));
            bulleAncreShader b2 = LoadEffect<bulleAncreShader>("slot_irreversible.fx", "slotIrreversible", slotnoise);
            b2.slot = tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\slot_irreversible.png"));
            GrdAppel g = LoadEffect<GrdAppel>("courrant_ascendant.fx", "appel", tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\appel.png")));
            FreeFlyingShader f = LoadEffect<FreeFlyingShader>("freeflying.fx", "freeflying", tx.Load(PathManager.GetContentPath("Textures\\EffectTextures\\freeflying.png")));
            
        }

        
        /// <summary>
        /// Selects one of five configurations for the sprite, shape and spritebg shaders. With C#'s
        /// sign-keeping %, world 1 maps to index 0, 6 to 0 and 7 to 1, while 0 gives -1, so ids
        /// start at 1. Each config list is indexed up to 4.
        /// </summary>
        public void SetWorldID(int wordlId)
        {
            backgroundShader sh = m_effectDictionary["sprite"] as backgroundShader;
            backgroundShader sa = m_effectDictionary["shape"] as backgroundShader;
            backgroundBGShader sb = m_effectDictionary["spritebg"] as backgroundBGShader;
            int i = (wordlId - 1) % 5;
            sh.m_currentShaderConfig = sh.m_ShaderConfigList[i];
            sb.m_currentShaderConfig = sb.m_ShaderConfigList[i];
            sa.m_currentShaderConfig = sa.m_ShaderConfigList[i];
        }

        private RenderManager RenderManager
        {
            get { return _rm; }
            set { _rm = value; }
        }

        public ShaderManager(RenderManager rm)
        {
            // RenderManager and the device must be set before LoadAllShaders, because LoadEffect
            // reads RenderManager.Game and builds each Effect on m_device.
            RenderManager = rm;
            m_device = rm.Device;
            LoadAllShaders();
        }

        public ShaderBase GetShader(string effectName)
        {
            ShaderBase ef;
            if (m_effectDictionary.TryGetValue(effectName.ToLowerInvariant(), out ef))
            {
                return ef;
            }
            return null;
        }

        public void Update(GameTime gt)
        {
            foreach (KeyValuePair<string,ShaderBase> p in m_effectDictionary)
            {
                ShaderBase s = p.Value;
                // Shaders receive absolute game time in seconds, not the frame delta.
                s.Update(gt.TotalGameTime.TotalSeconds,RenderManager.Game.GameContext);
            }
        }

        public void Reset()
        {
            foreach (KeyValuePair<string, ShaderBase> p in m_effectDictionary)
            {
                p.Value.ResetShader();
            }
        }

        #region Public
        /// <summary>
        /// Uploads only when the texture changed since the last upload, and only to the effect that
        /// is current now.
        /// </summary>
        public void CheckSetTexture()
        {
            if (needSetTexture)
            {
                m_effect.Parameters["SpriteTex"].SetValue((Texture)m_texture);
                needSetTexture = false;
            }
        }

        public void applyParameter(int Width,int Height,Color m_color,Vector2 m_wrapRatio)
        {
            CheckSetTexture();
            // The size goes in as a two-int array, and the color as an RGBA Vector4 with
            // components from 0 to 1.
            m_effect.Parameters["spriteSize"].SetValue(new int[] { Width, Height });
            m_effect.Parameters["ambientColor"].SetValue(m_color.ToVector4());
            m_effect.Parameters["ratio"].SetValue(m_wrapRatio);
        }

        public void applyCurentShaderParameter()
        {
            m_currentShader.SetParams();
        }

        /// <summary>
        /// Returns an empty string on success, or an error message with the technique left
        /// unchanged.
        /// </summary>
        public string SetTechnique(String TechniqueName)
        {
            EffectTechnique technique = m_currentShader.GetTechnique(TechniqueName);
            
            if (technique == null)
            {
                return "technique not found-> " + TechniqueName;
            }
            m_effect.CurrentTechnique = technique;
            return string.Empty;
        }

        public string SetTechnique(bool wireFrame)
        {
            EffectTechnique technique = m_currentShader.GetTechnique(wireFrame);

            if (technique == null)
            {
                return "Shader technique not found-> wireFrame";
            }
            m_effect.CurrentTechnique = technique;
            return string.Empty;
        }

        public Effect getEffect()
        {
            return m_effect;
        }

        public void ResetDefault()
        {
            // Restoring m_effect first matters when the current shader is already "sprite":
            // SwitchShader then takes its fast path, which only sets the technique on m_effect.
            m_effect = m_Defaulteffect;
            SwitchShader("sprite", "normal");
        }

        public void InitializeDraw()
        {
            m_effect.Parameters["matVP"].SetValue(RenderManager.Camera.ViewProj);
        }

        /// <summary>
        /// Builds a screen-space view-projection that ignores the game camera. It looks from z = -1
        /// toward the origin, with an orthographic box the size of the viewport, so one unit is one
        /// pixel centered on the origin. A 1280-wide viewport spans x from -640 to 640.
        /// </summary>
        public void SetBaseViewProj()
        {
            Vector3 Position = new Vector3(0, 0, -1);
            Vector3 target = new Vector3(0, 0, 0);
            Viewport vp = m_device.Viewport;
            Matrix vProj = Matrix.CreateLookAt(Position, target, -Vector3.Up) * Matrix.CreateOrthographic(vp.Width, vp.Height, -1f, 1f);
            m_effect.Parameters["matVP"].SetValue(vProj);
        }
        #endregion

    }
}
