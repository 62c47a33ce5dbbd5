/*
 * Camera modes: NORMAL and CINEMATIC.
 */
namespace DrateLin.Engine
{
    public enum CameraState
    {
        NORMAL,
        CINEMATIC
    }
}
