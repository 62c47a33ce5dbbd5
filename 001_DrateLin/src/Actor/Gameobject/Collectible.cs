/*
 * Implements a floating bubble pickup. intialise places it from its editor rectangle and limits
 * its contacts to the player. When the object may move, it also lets the bubble bounce on both
 * terrains and picks a random sway factor. Each update clears the accumulated force and pushes
 * against 1.5 times world gravity, with a horizontal cosine term added. On the first player
 * contact the bubble turns static and is flagged for removal. It then swaps its idle particle for
 * a pickup burst and sound, launches a BulleParticleActor toward a point near the player, and runs
 * its script.
 */
using System;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using Box2D.net;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.ToMapParticule;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Gameobject
{
    public class Collectible : GameObject
    {
        public float m_randomSpeed;
        public ParticleGameSystem m_systemBulleParticle;

        public Collectible(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            
        }

        public override void intialise()
        {
            gameposition = new Vector2(po.primitive.X, po.primitive.Y - po.primitive.Height);
            base.intialise(true, 0.70f);

            cSolver.m_collidWith = COLLID_WITH.Player;
            cSolver.m_Restitution = COLLID_WITH.None;


            // Only movable collectibles get bounce groups, a sway factor and a new collision
            // filter. Static ones keep m_randomSpeed at 0, which makes the sway in update vanish.
            if (po.m_canMove)
            {
                cSolver.m_Restitution = COLLID_WITH.TerrainBlue | COLLID_WITH.TerrainYellow;
                m_randomSpeed = FlynTools.RandomBetween(-0, 1);
                m_fixture._filter.categoryBits = 0x0020;
                m_fixture._filter.maskBits = 0x002 | 0x0008 | 0x0010 | 0x0020;//a collectible should normaly collid with : Sensors(can collect it !), both terrains and walls.
            }


            setCenterPosition(new Vector2(this.po.primitive.X + this.po.primitive.Width / 2, this.po.primitive.Y - this.po.primitive.Height / 2));
            m_systemBulleParticle = ParticleManager.PlayParticle("bulle_static", new Vector2((float)this.po.primitive.Width / 2, (float)this.po.primitive.Height / 2), this);
        }

        //Collide Handler
        public override void OnCollide(GameObject obj)
        {
            // The ToRemove check makes the pickup effects run once, even if the player touches the
            // bubble again before it is removed.
            if (obj is Player && !po.ToRemove)
            {

                base.OnCollide(obj);
                // Making the body static stops it from moving while it waits to be removed.
                m_body._type = BodyType.Static;
                po.ToRemove = true;

                ParticleManager.forceKillParticle(m_systemBulleParticle);
                ParticleManager.PlayParticle("bulle_recup", GetCenterPosition());
                AudioEngine.PlayFx("Flyn_normal", "Flyn_bubble", false);
                getBulle();

                runScript();

            }

        }

        /// <summary>
        /// Spawns the flying bubble that gives the player feedback. Its target is the player's
        /// centre minus (1100, 500) / 2, which equals (550, 250). It starts at this collectible's
        /// centre and is launched with a force of 40.
        /// </summary>
        void getBulle()
        {
            PhysicObject bulle = LevelLoader.createPhysicObject(new Microsoft.Xna.Framework.Rectangle(0, 0, 64, 64), "collectible.png");

            BulleParticleActor bulleF = new BulleParticleActor(bulle, LevelLoader, LevelLoader.Game.Camera);
            bulleF.po.m_canMove = true;
            Vector2 targetLoca = LevelLoader.getPlayer().GetCenterPosition() - new Vector2(1100, 500) / 2;
            LevelLoader.AddObject(bulleF, 0);

            bulleF.m_orientation = (targetLoca - GetCenterPosition());
            // Normalising a zero vector gives NaN, so the direction is normalised only when the
            // target differs from the start.
            if (bulleF.m_orientation != Vector2.Zero)
            {
                bulleF.m_orientation = Vector2.Normalize(targetLoca - GetCenterPosition());
            }
            bulleF.startpos = GetCenterPosition();
            bulleF.target = targetLoca;
            bulleF.m_isGoingtoFlyn = true;
            bulleF.force = 40f;
        }


        //Update Handler
        //------------------------------------------------------------------------
        public override void update(GameTime dt)
        {
            base.update(dt);

            speed = Vector2.Zero;

            Vector2 gravity = PhysicEngine.m_world.Gravity * 1.5f;

            // The horizontal part is replaced with a sway of 5·r·cos(t·r/1000), where t is the
            // level time in ms. For example, r = 0.5 and t = 2000 gives 2.5·cos(1) ≈ 1.35. With r
            // = 0 the sway is 0.
            gravity.X = (float)(5 * m_randomSpeed * Math.Cos((float)LevelLoader.GameContext.CurrentLevelContext.m_currentLevelTime * m_randomSpeed / 1000f));

            // First the force the body has gathered this step is cancelled. Then the negated
            // scaled gravity is applied, so the bubble's drift comes only from this code.
            m_body.ApplyForce(-m_body._force, m_body.GetWorldCenter());
            m_body.ApplyForce(-gravity, m_body.GetWorldCenter());
        }

        //Draw Handler
        //------------------------------------------------------------------------
        public override string getShaderName()
        {
            // This shader name is paired with the technique returned by getTechniqueName.
            return "bulle";
        }

        public override string getTechniqueName()
        {
            return "Sprites";
        }
    }
}
