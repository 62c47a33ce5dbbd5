/*
 * Holds the level being edited and the view flags the editor's objects read, shared through one
 * instance, and runs a frame as input, update and drawing. HandleInput and Update go straight to
 * the editor updater. PrepareRender sizes the camera to the control and copies the camera position
 * into viewportOrigine. Render then clears the device, has the render manager draw LSD, and
 * presents. GDC must be set before the textures exist and before PrepareRender or Render, which
 * read the control and its device.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;
using ToMapEditor.Tools;

namespace ToMapEditor.Xna
{
    /// <summary>
    /// The editor's renderer: holds the level being edited and the view settings the objects read,
    /// and runs input, update and drawing each frame. It needs no window until GDC is set.
    /// </summary>
    public class TestRenderer : IRenderer
    {
        private static TestRenderer s_instance;
        private GraphicsDeviceControl m_gdc;

        public ListSaveData LSD = new ListSaveData();
        public float GridValue = 1;
        public Vector2 viewportOrigine;
        public bool DayVision = true;
        public bool EnableOverdrawMode;
        public bool EnableShapeTex;
        public List<ToMapVertex> m_GlobalVertexList = new List<ToMapVertex>();
        public string m_lastError = "";

        public Texture2D TriggerPrimitive;
        public Texture2D RectangleDayPrimitive;
        public Texture2D RectangleNightPrimitive;
        public Texture2D RectangleDrawPrimitive;
        public Texture2D redsquare;
        public Texture2D m_blanc;
        public Texture2D primitiveJoin;
        public Texture2D primitiveSlot;
        public Texture2D debugFlyn;

        /// <summary>
        /// Created on first read, so every caller shares this one renderer, its LSD and its view
        /// flags.
        /// </summary>
        public static TestRenderer Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new TestRenderer();
                return s_instance;
            }
        }

        /// <summary>
        /// Setting the control loads the primitive textures on its device.
        /// </summary>
        public GraphicsDeviceControl GDC
        {
            get { return m_gdc; }
            set
            {
                // The control has to be non-null: each LoadPrimitive below reads its device, and
                // every set reloads all nine textures.
                m_gdc = value;
                TriggerPrimitive = LoadPrimitive("TriggerPrimitive");
                RectangleDayPrimitive = LoadPrimitive("RectangleDayPrimitive");
                RectangleNightPrimitive = LoadPrimitive("RectangleNightPrimitive");
                RectangleDrawPrimitive = LoadPrimitive("RectangleDrawPrimitive");
                redsquare = LoadPrimitive("redsquare");
                m_blanc = LoadPrimitive("blanc");
                primitiveJoin = LoadPrimitive("primitiveJoin");
                primitiveSlot = LoadPrimitive("primitiveSlot");
                debugFlyn = LoadPrimitive("debugFlyn");
            }
        }

        private Texture2D LoadPrimitive(string name)
        {
            // The name is placed under the content path's Textures folder with a .png suffix, so
            // "blanc" loads Textures\blanc.png.
            return Texture2D.FromFile(m_gdc.GraphicsDevice, PathManager.GetContentPath("Textures\\" + name + ".png"));
        }

        /// <summary>
        /// Keeps the message for the status bar: texture misses are reported from the frame loop.
        /// </summary>
        public void showErreurbox(string message, bool modal)
        {
            // Newlines become spaces so the message stays on one status-bar line; modal is not
            // read, and each call replaces the previous message.
            m_lastError = message.Replace('\n', ' ');
        }

        public void HandleInput(MouseState m, KeyboardState k, float elapsedTime)
        {
            EditorUpdater.Instance.HandleInput(m, k, elapsedTime);
        }

        public void Update(float elapsedTime)
        {
            EditorUpdater.Instance.Update(elapsedTime);
        }

        public void PrepareRender()
        {
            // Clamped to at least 1, so a minimised or zero-sized control never gives the camera a
            // zero width or height.
            Camera.Instance.m_width = Math.Max(1, m_gdc.ClientSize.Width);
            Camera.Instance.m_height = Math.Max(1, m_gdc.ClientSize.Height);
            viewportOrigine = Camera.Instance.position;
        }

        public void Render()
        {
            m_gdc.GraphicsDevice.Clear(new Color(0.2f, 0.2f, 0.2f, 1f));
            EditorRenderManager.Instance.Render(LSD);
            m_gdc.GraphicsDevice.Present();
        }
    }
}
