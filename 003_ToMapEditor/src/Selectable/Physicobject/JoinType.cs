using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Kind of physics joint.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum JoinType
    {
        ANCHOR,
        ROTOR,
        PRISMATIC,
        // Names the game (001_DrateLin) uses for the kinds above (rope-like distance joint,
        // revolute joint with a motor, prismatic joint).
        RopeLike = ANCHOR,
        Circular = ROTOR,
        REVOLUTE = ROTOR,
        Liniar = PRISMATIC,
        Prismatic = PRISMATIC
    }
}
