/*
 * Holds a boss hand's name and its movement values: two timers starting at 5000, a shorter one at
 * 2000, an up flag, a first-move flag and two speeds of 8.
 */
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using DrateLin.Engine;

namespace DrateLin.Actor.Enemies.Boss
{
    public class GarbageHand
    {
        public string m_name;
        public int m_timer = 5000;
        public int m_Backtimer = 5000;
        public bool m_up = true;
        public bool firstMove = true;
        public float m_handSpeed = 8f;
        public float m_hanbBackspeed = 8f;

        public int m_downTimer = 2000;

        public GarbageHand(string name)
        {
            m_name = name;
        }
    }
}
