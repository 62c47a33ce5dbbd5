/*
 * Static helpers that convert between 2D vectors and angles, share one random generator with a
 * float-range helper, and read a graphics device's native pointer by reflection.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Reflection;

namespace DrateLin
{
    static class FlynTools
    {
        static internal unsafe void* GetNativePtr(this GraphicsDevice graphicsDevice)
        {
            // Reads the non-public instance field by name; if no such field exists, GetField
            // yields null and GetValue throws.
            var o = graphicsDevice.GetType().GetField("pComPtr", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(graphicsDevice);
            return Pointer.Unbox(o);
        }

        public static float getAngleFromVector(Vector2 Stick)
        {
            // A zero vector is handled before normalizing, which would otherwise produce NaN
            // components.
            if (Stick == new Vector2(0))
                return 0;

            Stick = Vector2.Normalize(Stick);

            float angle = 0;
            // Acos gives 0 to π, and the Y sign picks the half: (0,-1) gives π/2 and (0,1) gives
            // -π/2.
            if (Stick.Y < 0)
                angle = (float)Math.Acos(Stick.X);
            else
                angle = -(float)Math.Acos(Stick.X);

            return angle;
        }

        public static Vector2 getVectorFromAngle(float angle)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }


        static Random random = new Random();
        public static Random Random
        {
            get { return random; }
        }

        public static float RandomBetween(float min, float max)
        {
            // NextDouble is below 1, so the result is in [min, max).
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
