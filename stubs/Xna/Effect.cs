// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics effects), written for this project.
// Nothing is compiled: the "effect code" is the .fx text, and the technique names are read from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum CompilerOptions { None, Debug }
    public enum TargetPlatform { Windows }
    public enum ShaderProfile { PS_3_0, VS_3_0 }
    public enum CompilerIncludeHandlerType { Local, System }

    public struct CompilerMacro
    {
    }

    public class EffectPool
    {
    }

    public abstract class CompilerIncludeHandler : IDisposable
    {
        public abstract Stream Open(CompilerIncludeHandlerType includeType, string filename);

        public virtual void Dispose()
        {
        }
    }

    public struct CompiledEffect
    {
        private byte[] m_effectCode;

        internal CompiledEffect(byte[] effectCode)
        {
            m_effectCode = effectCode;
        }

        public byte[] GetEffectCode()
        {
            return m_effectCode;
        }
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        /// <summary>
        /// Every technique gets exactly one pass, whatever passes the .fx text declares, where XNA
        /// lists the passes the effect defines.
        /// </summary>
        private readonly List<EffectPass> m_passes = new List<EffectPass> { new EffectPass() };

        public EffectPass this[int index]
        {
            get { return m_passes[index]; }
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return m_passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class EffectTechnique
    {
        private readonly string m_name;
        private readonly EffectPassCollection m_passes = new EffectPassCollection();

        internal EffectTechnique(string name)
        {
            m_name = name;
        }

        public string Name { get { return m_name; } }
        public EffectPassCollection Passes { get { return m_passes; } }
    }

    /// <summary>Techniques named in the .fx text; asking for another name adds it, so the indexer never returns null.</summary>
    public class EffectTechniqueCollection : IEnumerable<EffectTechnique>
    {
        private readonly List<EffectTechnique> m_techniques = new List<EffectTechnique>();

        public EffectTechnique this[string name]
        {
            get
            {
                foreach (EffectTechnique technique in m_techniques)
                {
                    if (technique.Name == name)
                        return technique;
                }
                // An unknown name adds a technique here, where XNA's collection gives null.
                EffectTechnique added = new EffectTechnique(name);
                m_techniques.Add(added);
                return added;
            }
        }

        public IEnumerator<EffectTechnique> GetEnumerator()
        {
            return m_techniques.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Keeps the last value set.</summary>
    public class EffectParameter
    {
        private object m_value;

        public void SetValue(bool value) { m_value = value; }
        public void SetValue(bool[] value) { m_value = value; }
        public void SetValue(int value) { m_value = value; }
        public void SetValue(int[] value) { m_value = value; }
        public void SetValue(float value) { m_value = value; }
        public void SetValue(float[] value) { m_value = value; }
        public void SetValue(Vector2 value) { m_value = value; }
        public void SetValue(Vector2[] value) { m_value = value; }
        public void SetValue(Vector3 value) { m_value = value; }
        public void SetValue(Vector3[] value) { m_value = value; }
        public void SetValue(Vector4 value) { m_value = value; }
        public void SetValue(Vector4[] value) { m_value = value; }
        public void SetValue(Matrix value) { m_value = value; }
        public void SetValue(Matrix[] value) { m_value = value; }
        public void SetValue(string value) { m_value = value; }
        public void SetValue(Texture value) { m_value = value; }
    }

    /// <summary>Parameters are made on first use, so the indexer never returns null.</summary>
    public class EffectParameterCollection : IEnumerable<EffectParameter>
    {
        private readonly Dictionary<string, EffectParameter> m_parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!m_parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    m_parameters.Add(name, parameter);
                }
                return parameter;
            }
        }

        public IEnumerator<EffectParameter> GetEnumerator()
        {
            return m_parameters.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Effect : GraphicsResource
    {
        private static readonly Regex s_techniqueRegex = new Regex(@"\btechnique\s+([A-Za-z_][A-Za-z0-9_]*)");
        private readonly EffectParameterCollection m_parameters = new EffectParameterCollection();
        private readonly EffectTechniqueCollection m_techniques = new EffectTechniqueCollection();
        private EffectTechnique m_currentTechnique;

        public Effect(GraphicsDevice graphicsDevice, byte[] effectCode, CompilerOptions options, EffectPool pool)
        {
            // Names come from a regex over the bytes read as UTF-8, so the word technique inside
            // an .fx comment also counts. A repeated name maps to the same technique through the
            // indexer. The first match becomes CurrentTechnique, which stays null when nothing
            // matches.
            foreach (Match match in s_techniqueRegex.Matches(Encoding.UTF8.GetString(effectCode)))
            {
                EffectTechnique technique = m_techniques[match.Groups[1].Value];
                if (m_currentTechnique == null)
                {
                    m_currentTechnique = technique;
                }
            }
        }

        public EffectParameterCollection Parameters { get { return m_parameters; } }
        public EffectTechniqueCollection Techniques { get { return m_techniques; } }

        public EffectTechnique CurrentTechnique
        {
            get { return m_currentTechnique; }
            set { m_currentTechnique = value; }
        }

        public void Begin()
        {
        }

        public void End()
        {
        }

        /// <summary>Reads the .fx text (a missing file throws); includes are not followed.</summary>
        public static CompiledEffect CompileEffectFromFile(string effectFile, CompilerMacro[] preprocessorDefines, CompilerIncludeHandler includeHandler, CompilerOptions options, TargetPlatform platform)
        {
            // No HLSL is compiled, and the defines, include handler, options and platform are
            // ignored, so errors in the .fx text never show up here.
            return new CompiledEffect(File.ReadAllBytes(effectFile));
        }

        public static CompiledEffect CompileEffectFromFile(Stream effectFileStream, CompilerMacro[] preprocessorDefines, CompilerIncludeHandler includeHandler, CompilerOptions options, TargetPlatform platform)
        {
            MemoryStream code = new MemoryStream();
            effectFileStream.CopyTo(code);
            return new CompiledEffect(code.ToArray());
        }
    }
}
