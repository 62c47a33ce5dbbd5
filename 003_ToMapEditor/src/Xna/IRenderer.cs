/*
 * Contract for a renderer holding a GraphicsDeviceControl, with hooks to prepare, update by
 * elapsed time, render, and handle mouse and keyboard state.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Xna
{
     public interface IRenderer
    {
        GraphicsDeviceControl GDC { get; set; }
        void PrepareRender();
        void Update( float elapsedTime);

        void Render();
        void HandleInput(MouseState m, KeyboardState k, float elapsedTime);
    }
}
