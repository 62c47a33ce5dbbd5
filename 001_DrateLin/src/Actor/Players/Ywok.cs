/*
 * Player character that can switch into a shielded bouncing state (KIRBY) while special jump is
 * held, and that also has a two-step jump, gliding and a standing call. ControlerUpdate turns
 * input into state, forces and effects. onContact, which acts only in KIRBY, replaces the velocity
 * with a reflection off the contact normal. The two methods share m_speedBooster: ControlerUpdate
 * sets it to 2.5 on activation, update lowers it by 0.01 each frame, and onContact reads it to
 * scale the bounce. update also clears the ground flag while bouncing and removes the bounce
 * particle in any other state before calling the base update.
 */
using System;

using DrateLin.Controller;
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;


using Box2D.net;

using Microsoft.Xna.Framework;

using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;


namespace DrateLin.Actor.Players
{
    internal class Ywok : Player
    {
        /// <summary>
        /// Lies between 0 and 2.5; starting from 2.5 it reaches zero after about 250 updates and
        /// stays above 2.4, the super-bounce threshold in onContact, for roughly the first ten.
        /// </summary>
        public float m_speedBooster;

        private bool m_bOnHisWings;

        public bool m_onHisWings { get => m_bOnHisWings; set => m_bOnHisWings = value; }

        public Ywok(PhysicObject po, LevelContainer l, ControlerManager controler, GameCamera gc)
            : base(po, l, controler, gc)
        {
            m_jumpCount = m_iNbJumpMax;

            po.m_oWeight = 2;

            DrawPos = gameposition;
            m_CanSwitch = true;
            po.teinte = new Microsoft.Xna.Framework.Graphics.Color(1, 1, 1, 1);
        }

        public override void intialise()
        {
            base.intialise();
        }


        /// <summary>
        /// LOOOOOOOOOP
        /// </summary>
        /// <param name="dt"></param>
        public override void update(GameTime dt)
        {
            if (po.m_State == PlayerStates.KIRBY)
            {
                m_onGround = false;
            }
            else
                ParticleManager.forceKillParticle(m_SpecialParticules);

            m_speedBooster -= 0.01f;
            if (m_speedBooster < 0)
                m_speedBooster = 0;

            base.update(dt);
        }


        /// <summary>
        /// control management
        /// </summary>
        public override void ControlerUpdate()
        {
            Vector2 pos = m_body.GetWorldCenter();
            if (FreezeControl > 0)
                return;

            base.ControlerUpdate();

            if (po.m_State == PlayerStates.FLY_DEAD || po.m_State == PlayerStates.FLY_UPURIENT || po.m_State == PlayerStates.FLY_HURT || po.m_State == PlayerStates.FLY_VICTORY || po.m_State == PlayerStates.FLY_SPEAK)
                return;

            // A fresh press always triggers activation, but holding the button only re-triggers it
            // when the state has left KIRBY, for example after onPause or a jump.
            bool b = SpecialJumpDown() && po.m_State != PlayerStates.KIRBY;
            if (
                (
                    SpecialJumpPressed() || b
                )
                &&
                (
                        po.m_State != PlayerStates.FLY_SPEAK &&
                        po.m_State != PlayerStates.KIRBY_STATIC &&
                        po.m_State != PlayerStates.FLY_DEAD
                )
            )
            {
                stopStateSounds();
                m_myMachine.shieldAnim();
                Vector2 center = GetCenterPosition() - gameposition;

                ParticleManager.forceKillParticle(m_SpecialParticules);
                AudioEngine.PlayFx("Black_Flyn", "Black_Flyn_Kirby_Start", false);

                m_SpecialParticules = ParticleManager.PlayParticle("ywok_boule", new Vector2(center.X, center.Y), this);

                // Activation refills the booster, empties the jump count, makes the player
                // invulnerable and cancels vertical speed before any ground push.
                m_speedBooster = 2.5f;
                m_jumpCount = 0;
                m_vulnerable = false;
                speed = new Vector2(speed.X, 0);

                if (isOnGround())
                {
                    // On the ground the particle sits at the hitbox bottom, or half a hitbox lower
                    // when crouching, and a force of 1065 (1500 times 0.71) is applied against the
                    // ground normal.
                    Vector2 jumpParticlePosition = GetCenterPosition() - gameposition + new Vector2(0, GetPrimitive().Height / 2);
                    if (po.m_State == PlayerStates.FLY_CROUCH)
                        jumpParticlePosition.Y += GetPrimitive().Height / 2;
                    ParticleManager.PlayParticle("ywok_super_rebond", jumpParticlePosition, this);
                    AudioEngine.PlayFx("Black_Flyn", "Black_Flyn_bounce", false);
                    applyForce(-1500 * 0.71f * m_groundNormal);
                    LevelLoader.modifieSteamStats("bounceCount", 1);
                }

                po.m_State = PlayerStates.KIRBY;
                m_onGround = false;
            }
            // Releasing the button ends bouncing: the state returns to DEFAULT and the shield
            // animation and particle are removed.
            if (SpecialJumpReleased()
                && po.m_State != PlayerStates.FLY_SPEAK
                && po.m_State != PlayerStates.KIRBY_STATIC
                && po.m_State != PlayerStates.FLY_DEAD)
            {
                m_vulnerable = true;
                po.m_State = PlayerStates.DEFAULT;
                m_myMachine.stopshieldAnim();
                AudioEngine.PlayFx("Black_Flyn", "Black_Flyn_Kirby_End", false);
                ParticleManager.forceKillParticle(m_SpecialParticules);
            }
            // This overrides both assignments above: each frame the player is vulnerable exactly
            // when special jump is not held.
            m_vulnerable = !SpecialJumpDown();
            // Gliding starts only while airborne and falling (positive Y speed, since jumps push
            // toward negative Y), outside a double jump and not while bouncing.
            if (
                    GlideDown()
                    && !isOnGround()
                    && po.m_State != PlayerStates.DOUBLE_JUMP
                    && speed.Y > 0
               )
            {
                if (!SpecialJumpDown())
                {
                    m_myMachine.startGlidAnim();
                }
            }

            if (
                    JumpPressed()
                    && !SpecialJumpDown() //avoid force with speed booster
               )
            {
                // The count-1 check runs before the count-2 check, so one press with two jumps
                // left runs only the second block (2 becomes 1), and the next press runs the first
                // (1 becomes 0).
                if (m_jumpCount == 1)
                {
                    po.m_State = PlayerStates.DEFAULT;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute", false);
                    m_myMachine.playJumpAnim();

                    m_jumpCount -= 1;
                    speed = new Vector2(speed.X, 0);
                    applyForce(new Vector2(0, -700));
                    m_onGround = false;
                    angle = 0;
                }
                if (m_jumpCount == 2)
                {
                    angle = 0;

                    po.m_State = PlayerStates.DEFAULT;
                    AudioEngine.PlayFx("Flyn_normal", "Flyn_saute", false);
                    m_myMachine.playJumpAnim();
                    m_jumpCount -= 1;
                    speed = new Vector2(speed.X, 0);
                    // The second-to-last jump also cancels the body's accumulated force and resets
                    // the flying delay before pushing upward.
                    applyForce(-m_body._force);
                    applyForce(new Vector2(0, -700));
                    m_onGround = false;
                    m_FlyingDelay = 0;
                    angle = 0;
                }
            }

            if (
                    ShortSingPressed()
                    && po.m_State == PlayerStates.DEFAULT
                    && isOnGround()
               )
            {
                AudioEngine.PlayFx("Black_Flyn", "Black_flyn_speak", false);
                m_myMachine.playCallAnim();
                // While FreezeControl is positive, ControlerUpdate returns at its start, so the
                // call animation cannot be interrupted by input.
                FreezeControl = 500;

                speed = Vector2.Zero;
                applyForce(-m_body._force);
            }
        }

        public override void onPause(bool pause)
        {
            base.onPause(pause);


            // Restores bouncing after a pause if special jump is still held, except while speaking
            // or in victory.
            if (m_controlerManager.SpecialJumpDown && po.m_State != PlayerStates.FLY_SPEAK && po.m_State != PlayerStates.FLY_VICTORY)
            {
                po.m_State = PlayerStates.KIRBY;
            }
        }

        /// <summary>
        /// Hitbox of 33 by 41 placed relative to gameposition; because 33/2 is 16 in integer
        /// division, X equals gameposition.X. For gameposition (100,50) it is (100,138); crouching
        /// moves Y to 225.
        /// </summary>
        public override Microsoft.Xna.Framework.Rectangle GetPrimitive()
        {
            Rectangle temp = new Rectangle();
            temp.X = (int)gameposition.X;
            temp.Y = (int)gameposition.Y;
            temp.Height = 41;
            temp.Width = 33;

            int adjust = 88;

            temp.Y += adjust;

            if (po.m_direction == Direction.RIGHT)
            {
                temp.X += 16 - (int)temp.Width / 2;

            }
            else
            {
                temp.X += 16 - (int)temp.Width / 2;
            }

            if (po.m_State == PlayerStates.FLY_CROUCH)
                temp.Y += 87;

            return temp;
        }

        public override void resetJump()
        {
            // Jumps are not reset while speed-running or bouncing, so the count emptied on
            // activation stays at zero during a bounce.
            if (po.m_State == PlayerStates.SPEED_RUN || po.m_State == PlayerStates.KIRBY)
                return;
            base.resetJump();
        }

        public override void onContact(Box2D.net.Contact c)
        {
            base.onContact(c);
            if (po.m_State != PlayerStates.KIRBY)
                return;

            // Cancels the pending force, so the speed assigned below is not added to it.
            applyForce(-m_body._force);

            Box2D.net.WorldManifold manifold = new Box2D.net.WorldManifold();
            c.GetWorldManifold(ref manifold);
            Vector2 normal = manifold._normal;
            float dir = 1.0f;
            GameObject owner = null;
            Vector2 pSpeed = speed;

            gameobjectContactSolver go;

            // When the player is fixture B, the normal and dir are flipped so that the reflection
            // and effects are computed from the player's side.
            if (c._fixtureB._body._userData is playerContactSolver)
            {
                dir = -1;
                normal *= -1;
                go = c._fixtureA._body._userData as gameobjectContactSolver;
                if (go != null)
                    owner = go.m_owner;
            }
            else
            {
                go = c._fixtureB._body._userData as gameobjectContactSolver;
                if (go != null)
                    owner = go.m_owner;
            }

            // A game object whose restitution flags lack PLAYER produces no bounce; a body without
            // a gameobjectContactSolver always bounces.
            if (go != null)
                if ((go.m_Restitution & COLLID_WITH.PLAYER) == 0)
                    return;

            normal *= -1;

            // A booster of 2.5 gives boost 1.5 and a final speed of 9; a booster of 0 gives 6.
            float boost = 1.0f + m_speedBooster / 5;
            float speedAug = 6 * boost;
            //Calcul of goal speed

            if (pSpeed == Vector2.Zero)
                pSpeed = -Vector2.UnitY;

            // A zero speed would fail to normalize, so it is first replaced by an upward unit
            // vector.
            pSpeed = Vector2.Normalize(pSpeed);

            float dot = -pSpeed.X * normal.X + -pSpeed.Y * normal.Y;
            // Reflects the direction d as d minus 2(d·n)n; falling d=(0,1) against n=(0,1) gives
            // dot -1 and bounce (0,-1).
            Vector2 bounce = pSpeed + 2.0f * dot * normal;

            if (normal.Y != 0)
            {
                // When the normal's Y is beyond -Constants.m_normalLimit, the vertical bounce is
                // forced to -1, toward negative Y.
                if (normal.Y < -Constants.m_normalLimit)
                    bounce.Y = -1;
            }

            string part = "ywok_rebond";
            if (m_speedBooster > 2.4f)
            {
                m_myMachine.bumpAnim(manifold._normal * dir, true);
                part = "ywok_super_rebond";
            }
            else
                m_myMachine.bumpAnim(manifold._normal * dir, false);

            speed = bounce * speedAug;

            AudioEngine.PlayFx("Black_Flyn", "Black_Flyn_bounce", false);
            // The particle goes a quarter of the contact normal, scaled to game units, away from
            // the center, then becomes relative to gameposition.
            Vector2 absPos = GetCenterPosition() + 0.25f * manifold._normal * dir * Constants.BOX2D_SPEED_RATIO;
            Vector2 particlePos = absPos - gameposition;
            ParticleManager.PlayParticle(part, particlePos, this);

            LevelLoader.modifieSteamStats("bounceCount", 1);
        }


        /// <summary>
        /// Pushes the other body along the negated normal with strength 10 times its mass, signed
        /// by which side of its center pPos lies on horizontally, at the offset converted to Box2D
        /// units; when the offset's X is zero, Math.Sign gives 0 and the force is zero.
        /// </summary>
        public void applyOtherBodyStrength(Vector2 pPos, GameObject other, Vector2 normal)
        {
            if (other == null)
                return;
            Vector2 toApply = (pPos - other.GetCenterPosition()) / Constants.BOX2D_SPEED_RATIO;

            other.m_body.ApplyForce(-10 * other.m_body._mass * normal * Math.Sign(toApply.X), toApply);
            Console.WriteLine("force= " + (-10 * other.m_body._mass * normal * Math.Sign(toApply.X)));
            Console.WriteLine("position= " + toApply);
        }
    }
}
