/*
 * Gives each instance a random starting fraction and a random rate whose sign is picked by a coin
 * flip.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Engine.UI
{
    public class HelysHUD
    {
        public float trans;
        public float transSpeed;

        public HelysHUD()
        {
            trans = FlynTools.RandomBetween(2, 5) / 6;
            // (int) of a value in [1,3) is 1 or 2, so the factor is -1 or +1 and the magnitude
            // stays in [0.2,1.5).
            transSpeed = FlynTools.RandomBetween(0.2f, 1.5f) * (float)System.Math.Pow(-1, (int)FlynTools.RandomBetween(1, 3));
        }
    }
}
