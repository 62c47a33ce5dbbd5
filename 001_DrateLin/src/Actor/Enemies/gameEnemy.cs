/*
 * Base enemy behaviour: a hostile enemy hurts vulnerable players on contact, and a calm one lets
 * an object standing on top jump again. The ready flag is set by both intialise overloads and by
 * every update, and contact damage applies only once it is true. onTopCollid also sets the other
 * object's wall normal to the unit Y vector, then forwards to OnCollide while the enemy is
 * hostile.
 */
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using Box2D.net;
using DrateLin.Controller;
using DrateLin.Actor.Players;
namespace DrateLin.Actor.Enemies
{
    public class gameEnemy : GameObject
    {
        
        public gameEnemy(enemy po, LevelContainer l)
            : base(po,  l)
        {
        }
        /// <summary>
        /// Starts hostile. Any other state disables contact damage.
        /// </summary>
        public EnemyState eState = EnemyState.BAD;

        public bool ready = false;

        public override void executeIA()
        {
            ;
        }






        public override void update(GameTime dt)
        {
            base.update(dt);

            ready = true;


            
           
        }

        public override void OnCollide(GameObject obj)
        {
            base.OnCollide(obj);
            // Whenever the enemy is not both hostile and ready, the colliding object's fixture
            // loses all friction.
            if (eState == EnemyState.BAD && ready)
            {
                if ((obj is Player)&&(obj.m_vulnerable))
                {
                    ((Player)obj).onHit();
                }
            }
            else
            {
                obj.m_fixture.SetFriction(0.0f);
            }
           
        }

        

        public override void onTopCollid(GameObject obj)
        {
            obj.m_WallNormal = Vector2.UnitY;

            if (eState == EnemyState.BAD && ready)
            {
               
                OnCollide(obj);
            }

            if (eState == EnemyState.CALM)
            {
                
                obj.resetJump();
            }





        }

        

        public override void intialise()
        {
            base.intialise();
            ready = true;
            // The centre is X plus half the width and Y minus half the height. For example, a
            // primitive at (100, 200) sized 40x60 centres at (120, 170).
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - (po.primitive.Height) / 2));
        }

        public override void intialise(bool asCircle, float sizeRatio)
        {
            
            // sizeRatio is ignored; the base always receives 1.
            base.intialise(asCircle, 1);
            ready = true;
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - (po.primitive.Height) / 2));
        }
    }
}
