using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Kind of physics joint.
    /// </summary>
    public enum JoinType
    {
        ANCHOR,
        ROTOR,
        PRISMATIC,
        // Names the game (001_DrateLin) uses.
        Circular = ROTOR,
        Liniar = PRISMATIC,
        REVOLUTE = ROTOR,
        RopeLike = ANCHOR
    }
}
