using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Player state machine states. Order matters if stored as integers.
    /// </summary>
    public enum PlayerStates
    {
        STATIC,
        GLIDE,
        HANG,
        VERTICAL_HANG,
        CHECKPOINT,
        CHECKPOINT_OUT,
        HOOKED,
        USING_WINGS,
        DRAFTING,
        HITTING,
        TO_HANG,
        BACK_FROM_HANG,
        FREE_FLYING,
        GRD_APPEL,
        MENU,
        PLATEFORME,
        SING,
        END_LEVEL
    }
}
