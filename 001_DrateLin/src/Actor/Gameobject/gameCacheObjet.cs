/*
 * Decorative map object whose tint alpha fades in or out over time. Its fixture is removed from
 * all collision filtering and contact. Each update moves alpha toward 1 or toward 0, depending on
 * whether the colliding flag matches the cacheObject inverse setting, and then clears the flag.
 */
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Gameobject
{
    class gameCacheObjet : GameObject
    {
        #region Fields

        /// <summary>
        /// Time for a full fade. Alpha moves by the elapsed milliseconds divided by this value, so
        /// a 16 ms frame shifts it by 0.032 and a full fade takes about 31 frames.
        /// </summary>
        private static float FADING_TIME = 500; // in milisec;

        public float alpha;
        public bool colliding;

        #endregion Fields

        #region Constructors

        public gameCacheObjet(PhysicObject po,LevelContainer l):base(po,l)
        {
            alpha = 1;
            m_renderToTexture = true;
        }
        #endregion Constructors

        #region Methods

        public override void intialise()
        {
            angle = -po.rotation;
            base.intialise();

            // A mask of zero makes the fixture collide with no category, and the solver types set
            // below are all NONE as well.
            m_fixture._filter.maskBits = 0;
            m_contactEnable = false;
            this.cSolver = new gameobjectContactSolver(this, LevelLoader.GameContext);
            cSolver.m_type = ToMapEditor.Selectable.COLLID_WITH.NONE;
            cSolver.m_collidWith = ToMapEditor.Selectable.COLLID_WITH.NONE;
            cSolver.m_Restitution = ToMapEditor.Selectable.COLLID_WITH.NONE;
            m_body._userData = this.cSolver;
           setCenterPosition(new Microsoft.Xna.Framework.Vector2(po.primitive.X + po.primitive.Width / 2,
               po.primitive.Y - po.primitive.Height / 2));

        }

        public override void Draw(RenderManager rm)
        {

            base.Draw(rm);
        }



        public override void update(Microsoft.Xna.Framework.GameTime dt)
        {
            // The object fades in when colliding equals inverse. A normal object shows while
            // nothing touches it and fades while touched; an inverse object does the opposite.
            if (colliding == ((cacheObject)po).inverse)
            {
                alpha += (float)(dt.ElapsedGameTime.Milliseconds / FADING_TIME);
                po.teinte = new Microsoft.Xna.Framework.Graphics.Color(po.teinte.R / 255f, po.teinte.G / 255f, po.teinte.B / 255f, alpha);
                if (alpha > 1)
                {
                    alpha = 1;
                }
            }
            else
            {
                alpha -=(float)(dt.ElapsedGameTime.Milliseconds / FADING_TIME);
                po.teinte = new Microsoft.Xna.Framework.Graphics.Color(po.teinte.R / 255f, po.teinte.G / 255f, po.teinte.B / 255f, alpha);
                if (alpha < 0)
                {
                    alpha = 0;
                }
            }
            // The flag is cleared every frame, so it only reflects contact reported since the
            // previous update.
            colliding = false;
            base.update(dt);
        }

        #endregion Methods
    }
}
