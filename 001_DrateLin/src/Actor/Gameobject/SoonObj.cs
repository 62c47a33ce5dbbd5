/*
 * Value record holding a sprite and a subtle sprite, each with its name, plus size, tint and
 * rotation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Actor.Gameobject
{
    struct SoonObj
    {
        public string m_spriteName;
        public Texture2D m_sprite;

        public string m_sprite_subtilName;
        public Texture2D m_sprite_subtil;

        public Vector2 size;
        public Color teinte;
        public float m_rotation;
    }
}
