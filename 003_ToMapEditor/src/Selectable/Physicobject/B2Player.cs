using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// A player's physic object (Lyft reads its tint and facing through it).
    /// </summary>
    public class B2Player : PhysicObject
    {
        public B2Player(Texture2D texture, Texture2D primitive) : base(texture, primitive)
        {
        }
    }
}
