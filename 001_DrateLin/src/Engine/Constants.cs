using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Box2D.XNA;

namespace DrateLin.Engine
{
    public static class Constants
    {
        /// <summary>
        /// Scale between Box2D speeds and screen speeds: a value of 1.0 would treat one meter as
        /// one pixel, so speeds are multiplied by 100.
        /// </summary>
        public static float BOX2D_SPEED_RATIO = 100.0f;// 1.0f would mean box2d would convert 1 Meter = 1 pixel on screen despite 1m≈50px, so we need to convert the speed from m/s into px/s
        /// <summary>
        /// Shared sing duration value, a float in the same units its readers use.
        /// </summary>
        public static float singTime = 500;
        public static float m_normalLimit = 0.7f;
    }
}
