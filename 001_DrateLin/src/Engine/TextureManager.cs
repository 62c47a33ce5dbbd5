/*
 * Caches textures by the file name given to Load, with a reference count. Each Load of a cached
 * name raises the count, Unload lowers it without going below zero, and Flush disposes and drops
 * every entry whose count is zero. A cache miss first tries a copy of the file under the level's
 * first asset folder, then the path the level loader's FindAsset returns, and caches a texture
 * only if it loaded. Three 1x1 solid-colour textures are built directly and kept outside the
 * cache.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using System;
using ToMapEditor.Tools;
using System.IO;
using Microsoft.Xna.Framework;
using System.Windows.Forms;
using System.Linq;

namespace DrateLin.Engine
{
    public class TextureManager : IDisposable
    {
        public LevelContainer m_levelLoader;
        public Texture2D GarbageSprite;
        public Texture2D primitive;
        public Texture2D m_defaultSprite;
        public Texture2D m_tranparentWhite;

        /// <summary>
        /// Count is the number of Load calls not yet balanced by Unload; Flush frees the texture
        /// only at zero.
        /// </summary>
        public class CountedTexture
        {
            public string FileName;
            public Texture2D Texture;
            public int Count = 0;
        }
        public LevelContainer LevelLoader
        {
            get { return m_levelLoader; }
            private set { m_levelLoader = value; }
        }

        Dictionary<string, CountedTexture> m_textures = new Dictionary<string, CountedTexture>();
        GraphicsDevice device;
        public GraphicsDevice Device
        {
            get { return device; }
            private set { device = value; }
        }

        Texture2D achievementSprite;
        public Texture2D m_Achievmentsprite
        {
            get { return achievementSprite; }
            set { achievementSprite = value; }
        }

        public TextureManager(GraphicsDevice graphicsDevice, LevelContainer l)
        {
            m_levelLoader = l;

            Device = graphicsDevice;
            primitive = new Texture2D(Device, 1, 1);
            primitive.SetData(new Color[] { Color.Red });
            m_defaultSprite = new Texture2D(Device, 1, 1);
            m_defaultSprite.SetData(new Color[] { Color.White });
            m_tranparentWhite = new Texture2D(Device, 1, 1);
            // These three textures are never put in m_textures, so Flush leaves them alone and
            // Dispose frees them; GarbageSprite goes through Load and is counted.
            m_tranparentWhite.SetData(new Color[] { Color.TransparentWhite });
            string fullpath = PathManager.GetAppPath("Content\\Textures\\EffectTextures\\dechets_qui_montent.png");
            GarbageSprite = Load(fullpath);
        }

        public Texture2D Load(string fileName)
        {
            CountedTexture result = null;

            // The key is the name exactly as passed, so different spellings of one path get
            // separate entries.
            if (m_textures.TryGetValue(fileName, out result))
            {
                result.Count++;
                return result.Texture;
            }
            else
            {
                result = new CountedTexture();
                result.Texture = LoadPreferedPath(fileName);
                if (result.Texture == null)
                {
                    string file_to_load = m_levelLoader.FindAsset(fileName);
                    result.Texture = LoadTexture(file_to_load);
                }

                // A failed load is not cached and returns null, so the next call tries the disk
                // again.
                if (result.Texture != null)
                {
                    result.Count = 1;
                    result.FileName = fileName;
                    m_textures.Add(fileName, result);
                }
                return result.Texture;
            }
        }

        private Texture2D LoadPreferedPath(string FullPath)
        {
            string levelpath = getLevelPath(FullPath);
            if (File.Exists(levelpath))
            {
                return LoadTexture(levelpath);
            }
            return null;
        }

        private string getLevelPath(string filename)
        {
            string path = LevelLoader.m_AssetFolders[0];
            // Splits on backslashes and dots and appends every part from "Textures" up to the last
            // one: "C:\\Game\\Content\\Textures\\Fx\\foo.png" becomes the asset folder plus
            // "\\Textures\\Fx\\foo.png". Dots inside folder names turn into separators too, and a
            // name with no "Textures" part gives just the folder plus ".png".
            string[] atoms = filename.Split(new char[] { '\\', '.' });
            for (int i = 0; i < atoms.Count(); i++)
            {
                if (atoms[i].CompareTo("Textures") == 0)
                {
                    for (int j = i; j < atoms.Count() - 1; j++)
                    {
                        path = path + "\\" + atoms[j];
                    }
                }
            }
            return path + ".png";
        }

        private Texture2D LoadTexture(string fullPath)
        {
            if (!File.Exists(fullPath))
            {
                return null;
            }
            else
            {
                return Texture2D.FromFile(Device, fullPath);
            }
        }
        public int Unload(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return 0;

            CountedTexture result = null;

            // The key gets ".png" added, so callers pass the name without its extension and it
            // must then match a key Load created.
            if (m_textures.TryGetValue(fileName + ".png", out result))
            {
                result.Count -= 1;
                // The count stops at zero, so extra Unload calls do no harm; the texture stays in
                // memory until Flush.
                result.Count = (int)MathHelper.Clamp((float)(result.Count), 0f, 2147483647f);
                return result.Count;
            }
            return -1;
        }

        public int Flush()
        {
            int oldSize = m_textures.Count;
            // Loops over a copy of the values because removing from the dictionary while
            // enumerating it would throw.
            List<CountedTexture> list = new List<CountedTexture>(m_textures.Values);

            foreach (CountedTexture res in list)
            {
                // check si la texture ne doit pas etre flushée
                if (res.Count <= 0)
                {
                    res.Texture.Dispose();
                    m_textures.Remove(res.FileName);
                }
            }
            Console.WriteLine("new texture diff= " + (oldSize - m_textures.Count).ToString());
            Console.WriteLine("textureCount= " + m_textures.Count.ToString());
            // Returns how many textures were disposed and removed.
            return oldSize - m_textures.Count;
        }

        private bool checkValidFlush(string name)
        {
            // Returns false for each name in this list and true for any other name;
            // "freeflying.png" is not listed, so it also returns true.
            if (name.CompareTo("boulettes.png") != 0 && name.CompareTo("collectibles_score_boule.png") != 0
                && name.CompareTo("collectibles_score_poils.png") != 0
            && name.CompareTo("bulle.png") != 0
                // shaders
            && name.CompareTo("glow.png") != 0
            && name.CompareTo("slot_noise.png") != 0
            && name.CompareTo("slot_reversible.png") != 0
            && name.CompareTo("slot_irreversible.png") != 0
                // crosshair
            && name.CompareTo("appel.png") != 0
                // lizthorn
            && name.CompareTo("noise.png") != 0
                // effet sur le fond
            && name.CompareTo("dechets_qui_montent.png") != 0
                // loading screen
            && name.CompareTo("Loading.png") != 0
                // curseur
            && name.CompareTo("Cursor.png") != 0
            )
                return true;

            return name.CompareTo("freeflying.png") == 0;
        }
        #region Implementation of IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        public void Dispose()
        {
            // Frees the three directly built textures; cached textures are freed only through
            // Flush.
            primitive.Dispose();
            m_tranparentWhite.Dispose();
            m_defaultSprite.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
