/*
 * Launches a player who enters the trigger and is not already bouncing, using the trigger's Tag as
 * the strength and its rotation as the direction. The launch replaces the player's velocity, sets
 * the midair state and sets FreezeControl. A Tag that does not parse as a float leaves only the
 * base collision handling.
 */
using System;
using DrateLin.Actor;
using DrateLin.Actor.Enemies;
using DrateLin.Actor.Players;
using DrateLin.Controller;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor.Gameobject;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable.Trigger;
using ToMapEditor.Selectable;

namespace DrateLin.Trigger
{
    class Bumper: TriggerGeneric
    {
        public Bumper(Texture2D sprite, Rectangle prim, Game g)
            : base(sprite, prim, g)
        {
        }



        public Bumper(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            : base(t, g)
        {

        }
        public Bumper(TriggerShape t, Game g)
            : base(t, g)
        {

        }
        public override void onCollide(GameObject po)
        {

            m_CurrentGo = po;
            po.stopStateSounds();
            base.onCollide(po);
            if (po is Player && po.GetState()!=PlayerStates.bouncing)
            {
                float strenght = 0;
                if (float.TryParse(EditorTrigger.Tag, out strenght))
                {
                    Console.WriteLine("_____________________________________________________________________");
                    // Only four cells are filled; the launch direction comes from M12 and M22,
                    // which are (sin r, cos r) for rotation r.
                    Matrix matrice;
                    matrice.M11 = (float)System.Math.Cos(-EditorTrigger.rotation);
                    matrice.M12 = (float)System.Math.Sin(EditorTrigger.rotation);
                    matrice.M21 = (float)System.Math.Sin(-EditorTrigger.rotation);
                    matrice.M22 = (float)System.Math.Cos(-EditorTrigger.rotation);


                    Vector2 normale = new Vector2(matrice.M12, matrice.M22) ;

                    po.po.m_State = PlayerStates.midair;

                    Vector2 speed = po.speed;

                    // Velocity is replaced, not added to: with rotation 0 and Tag "500", normale
                    // is (0, 1) and speed becomes (0, -50).
                    speed =-strenght*normale/10;

                    Console.WriteLine(speed);
                    po.speed = speed;
                    // Lyft's ControlerUpdate ignores input while this is positive.
                    po.FreezeControl = 1000;
                }

            }
        }
    }
}
