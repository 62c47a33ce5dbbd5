/*
 * A boss-spawned projectile that lives on a countdown of 19000 milliseconds, fades its tint as the
 * countdown drains, and dies when it runs out or when it strikes something with a vertical speed
 * of -2 or less. The constructor keeps the boss and slot it came from. intialise swaps in a fresh
 * Box2dObject that copies the editor object's sprite, shape and layering, then adds a circular
 * fixture and sets the collision filters. Each update subtracts the elapsed milliseconds; on
 * expiry the boomerang flags itself for removal, tells the boss to drop it and removes its slot
 * with a sound and a particle. OnCollide forces expiry on the next update, and reports a hit to
 * the boss when the target is named boss.
 */
using System;
using DrateLin.Actor.Gameobject;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.Physic;
using ToMapEditor.Selectable;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Actor.Enemies.Projectile
{
    class cubeBoomerang : B2GameObject
    {
        public Vector2 startpos;
        
        public B2Slot m_slot;

        public BossTricoton m_boss;
        
        /// <summary>
        /// Remaining life in milliseconds. The tint in update divides by the same 19000, so
        /// changing one without the other shifts the fade.
        /// </summary>
        public int m_LifeTime=19000;
        public cubeBoomerang(PhysicObject po,LevelContainer l,B2Slot slot,BossTricoton boss) : base(po, l)
        {
            m_boss = boss;
            m_slot = slot;

            // These are set on the editor object before intialise copies BackPlayer and m_subLayer
            // into the replacement Box2dObject, so the values survive the swap.
            po.BackPlayer = true;
            po.m_subLayer = -100;
        }

        public override void intialise()
        {
            // The physics object is rebuilt from the editor one, and the swap into this.po happens
            // before base.intialise is called.
            Box2dObject po=new Box2dObject();

            po.sprite = this.po.sprite;
            po.sprite_subtile=this.po.sprite_subtile;
            po.primitive = this.po.primitive;
            po.name=this.po.name;

            po.Friction=0.2f;
            po.onlyRender = true;

            po.FixRotation = true;
            po.BackPlayer=this.po.BackPlayer;
            po.m_subLayer = this.po.m_subLayer;
            this.po=po;
            po.m_oWeight=10;

            base.intialise();

            Box2D.net.CircleShape shape;

            shape = new Box2D.net.CircleShape();
            // The radius in physics units is half the primitive height divided by the speed ratio.
            // For example, a height of 64 with a ratio of 32 would give 1.
            shape._radius = GetPrimitive().Height/(Constants.BOX2D_SPEED_RATIO*2);

            Box2D.net.Fixture f = m_body.CreateFixture(shape, 1);
            m_fixture.SetRestitution(0f);

            SoonObj texinfo = new SoonObj();
            // init vars
            texinfo.m_sprite = null;
            texinfo.m_sprite_subtil = null;

            f._userData = new fixtureUserData();
            // The new fixture is registered in textureList with an empty sprite entry.
            textureList.Add(f, texinfo);

            // Category 0x0020 is also in the mask, so boomerangs can touch each other at the
            // physics level. OnCollide then ignores those contacts.
            f._filter.categoryBits = 0x0020;
            f._filter.maskBits = 0x0001 | 0x0002 | 0x0008 | 0x0010 | 0x0020;

            cSolver.m_Restitution = COLLID_WITH.OBSTACLE | COLLID_WITH.PLAYER | COLLID_WITH.PLATFORM;
            // At first only the player is a collision target; resetJump widens this to obstacles
            // as well.
            cSolver.m_collidWith = COLLID_WITH.PLAYER;

            // startpos must be set by the caller before intialise, because the body is placed
            // there.
            setCenterPosition(startpos);
        }

        public override void update(Microsoft.Xna.Framework.GameTime dt)
        {
            m_LifeTime-=dt.ElapsedGameTime.Milliseconds;
            // On expiry the boomerang is only flagged. The tint and base.update still run this
            // frame.
            if (m_LifeTime < 0)
            {
                po.ToRemove = true;
                m_boss.removeBoomerang(this);
                killBoomerang();
            }
            
            // Green and blue fall from 1 to 0 as life drains, shifting the tint toward red. For
            // example, 9500 ms left gives Color(1, 0.5, 0.5, 1).
            po.teinte = new Microsoft.Xna.Framework.Graphics.Color(1f, (float)((float)(m_LifeTime)/19000f), (float)((float)(m_LifeTime) / 19000f), 1f);


            base.update(dt);
        }

        public void killBoomerang()
        {
            // Removes the slot object the boomerang came from, then plays a sound and a vanish
            // particle at the current centre.
            m_slot.po.ToRemove = true;

            AudioEngine.PlayFx("Bosses", "Bombes_boss_01", false);
            ParticleManager.PlayParticle("boss01_cart_disparition",GetCenterPosition());
        }

        public override void resetJump()
        {
            cSolver.m_collidWith = COLLID_WITH.OBSTACLE | COLLID_WITH.PLAYER;
        }

        

        public override void OnCollide(GameObject obj)
        {
            cubeBoomerang cubeb  = obj as cubeBoomerang;

            // Contacts between two boomerangs are dropped entirely, so base.OnCollide is skipped
            // as well.
            if (cubeb!=null)
            {
                return;
            }

            // Only contacts with speed.Y of -2 or lower count. For example, -1 is ignored and -3
            // goes on.
            if (speed.Y > -2)
            {
                return;
            }
            B2GameObject b2Go=obj as B2GameObject;


            if (b2Go!=null)
            {
                // Setting life to -1 makes the next update run the expiry path.
                m_LifeTime = -1;

                if (b2Go.po.name.CompareTo("boss") == 0)
                {
                    ParticleManager.PlayParticle("boss01_cart_explosion", GetCenterPosition());
                    m_boss.onHit();
                }
            }
            base.OnCollide(obj);
        }
    }
}
