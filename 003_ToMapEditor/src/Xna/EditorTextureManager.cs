/*
 * Loads editor textures and caches them by bare file name, trying the workspace copy of a path
 * before the path itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Linq;


namespace ToMapEditor.Xna
{
    class EditorTextureManager
    {
        public Texture2D loadSprite(String filename)
        {
            string realFileName = Path.GetFileName(filename);
            // The key drops the directory, so two files with the same name in different folders
            // share one cached texture.
            if (m_loadedTexture.Keys.Contains(realFileName))
                return m_loadedTexture[realFileName];

            Texture2D text = null;
            bool itsOk = true;
            string workspacePath = EditorRenderManager.Instance.getWorkspacePath(filename);
            if (File.Exists(workspacePath))
            {
                text = Texture2D.FromFile(TestRenderer.Instance.GDC.GraphicsDevice, workspacePath);
            }
            else if (!File.Exists(filename))
            {
                // On failure an error box is shown and the debugFlyn texture is returned; it is
                // not cached, so the next call tries the disk again.
                TestRenderer.Instance.showErreurbox("impossible de charger les textures\n" + filename + " ou\n" + workspacePath,false);
                itsOk = false;
                text = TestRenderer.Instance.debugFlyn;
            }
            else
            {
                text = Texture2D.FromFile(TestRenderer.Instance.GDC.GraphicsDevice, filename);
            }

            if (itsOk)
                m_loadedTexture.Add(realFileName, text);


               
            // Once the cache passes 1000 entries it is emptied entirely; the texture just loaded
            // is still returned.
            if(m_loadedTexture.Count > 1000)
                m_loadedTexture.Clear();
            return text;
        }
        public Dictionary<string, Texture2D> m_loadedTexture = new Dictionary<string,Texture2D>();
    }
}
