/*
 * Plain value record pairing an out id and matching position with a caretaker id.
 */
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine;
using DrateLin.Controller;

namespace DrateLin.Actor.Gameobject
{
    public struct OutCheckPoint
    {
        public int outID;
        public Vector2 matchOut;
        public int m_careTakerId;
    }
}
