/*
 * Contract for objects that draw into a texture through a RenderManager.
 */
using DrateLin.Engine;

namespace DrateLin.Actor
{
    public interface iRenderTargetUser
    {
        void DrawToTexture(RenderManager rm);
    }
}
