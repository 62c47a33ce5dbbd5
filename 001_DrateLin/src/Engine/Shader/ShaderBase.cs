/*
 * Holds an effect and the values pushed into it each frame. Update stores the elapsed time and
 * steps transition toward 1 while the vision layer is BLACK, and toward 0 otherwise. SetParams
 * writes time, noise texture, speed and transition into the effect's named parameters, so Update
 * must run first for the current frame's values to reach the effect. GetTechnique picks a named or
 * wireframe technique and falls back to the default technique name that subclasses set.
 */
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Shader
{
    using Effect = Microsoft.Xna.Framework.Graphics.Effect;
    /// The shader base.
    public class ShaderBase
    {
        /// The m_default technique name.
        public string m_defaultTechniqueName;

        /// Describes the effect to be applied to a device.
        public Effect m_effect;

        /// The name.
        public string name;

        /// The m_timer.
        public float m_timer;

        public float m_speed;

        /// The noise texture.
        public Texture2D m_noiseTex;
        public float random;
        /// <summary>
        /// A blend value that Update keeps between 0 and 1.
        /// </summary>
        public float transition;
        const float transitionBoost = 3f;
        /// <summary>
        /// When false, SetParams sends 0 for transition whatever value is stored.
        /// </summary>
        public bool m_applyTransition = true;
        public virtual LevelContainer LevelLoader { get; set; }

        /// Initializes a new instance of the <see cref="ShaderBase"/> class.
        public ShaderBase()
        {
            // A placeholder name. Subclasses assign their own technique name, which both
            // GetTechnique fallbacks rely on.
            this.m_defaultTechniqueName = "DefaultTechNameNotSet";
            this.m_speed = 1F;
        }

        /// Sets the parameters.
        public virtual void SetParams()
        {
            //set the current used time in the shader
            this.m_effect.Parameters["fTime0_X"].SetValue(m_timer);
            //set the noise texture in the shader
            this.m_effect.Parameters["noisetex_Tex"].SetValue(this.m_noiseTex);
            //set the shader speed
            this.m_effect.Parameters["shaderSpeed"].SetValue(m_speed);
            if (m_applyTransition)
            {
                this.m_effect.Parameters["transition"].SetValue(transition);
            }
            else
            {
                this.m_effect.Parameters["transition"].SetValue(0f);
            }
        }

        /// Updates this instance.
        public void Update(double et, GameContext gc)
        {
            m_timer = (float)et;

            if (gc.vision == Vision_Layer.BLACK)
            {
                // At 0.048 per call, going from 0 to 1 takes 21 calls, because 20 calls reach only
                // 0.96.
                transition += 0.048f;
                if (transition > 1)
                {
                    transition = 1;
                }
            }
            else
            {
                transition -= 0.048f;
                if (transition < 0)
                {
                    transition = 0;
                }
            }

        }

        /// <summary>
        /// Clears time and transition so the next use starts with transition at 0.
        /// </summary>
        public void ResetShader()
        {
            m_timer = 0f;
            transition = 0;
        }
        public virtual EffectTechnique GetTechnique(string name)
        {
            EffectTechnique valid = null;
            valid = this.m_effect.Techniques[name];
            // An unknown name falls back to the default technique.
            if (valid == null)
            {
                return this.m_effect.Techniques[this.m_defaultTechniqueName];
            }
            return valid;
        }

        public virtual EffectTechnique GetTechnique(bool wireframe)
        {
            EffectTechnique valid = null;
            foreach (EffectTechnique tech in this.m_effect.Techniques)
            {
                // When wireframe is requested, a technique named wireFrame is returned as soon as
                // the loop meets it. Otherwise the loop keeps the technique that matches the
                // default name.
                if (tech.Name.CompareTo("wireFrame") == 0 && wireframe)
                {
                    return tech;
                }
                else if (tech.Name.CompareTo(this.m_defaultTechniqueName) == 0)
                {
                    valid = tech;
                }
            }
            // Null when neither technique matches.
            return valid;
        }
    }
}
