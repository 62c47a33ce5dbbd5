/*
 * Three plain members, NONE, X and Y, with default values 0, 1 and 2.
 */
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    public enum FORCED_DIRECTION
    {
        NONE,
        X,
        Y
    }
}
