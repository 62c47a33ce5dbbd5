/*
 * A breakable block that removes itself when a player lands on it while moving down. Nyls breaks
 * it through onCollidUpdate and Ywok breaks it through OnCollide. While a player stays in contact,
 * update reruns the Nyls check every frame, so a Nyls already standing on the block breaks it as
 * soon as it starts moving down. Breaking plays a sound and a particle burst unless
 * m_breakWithSound is false, and then flags the physic object for removal.
 */
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using DrateLin.Actor.Players;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.Physic;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Gameobject
{
    class gameBreakable : GameObject
    {
        public bool m_canBreak;
        public bool m_onPlayerCollid;
        public bool m_mustBreak = false;
        public bool m_breakWithSound = true;

        public gameBreakable(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            m_canBreak = true;
            m_onPlayerCollid = false;
            m_mustBreak = false;
        }


        public override void intialise()
        {
            // The angle comes from the editor rotation, negated, and is set before base.intialise
            // runs.
            angle = -po.rotation;
            base.intialise();
            m_fixture._friction = 0.2f;
            cSolver.m_collidWith = COLLID_WITH.FLYN | COLLID_WITH.ENNEMIES;
            // Centres the body on the editor AABB at X plus half the width and Y minus half the
            // height: an AABB at (100, 300) sized 40 by 20 gives a centre of (120, 290).
            setCenterPosition(new Vector2(po.getAABB().X + po.getAABB().Width / 2, po.getAABB().Y - po.getAABB().Height / 2));
        }

        public override void LeaveContact(GameObject obj)
        {
            // Any object leaving contact clears the flag, which stops the per-frame recheck in
            // update.
            m_onPlayerCollid = false;

            base.LeaveContact(obj);
        }
        public void onCollidUpdate()
        {
            // Tests the level's current player rather than the colliding object.
            Player player = LevelLoader.getPlayer();
            m_onPlayerCollid = true;
            if (player.po.m_State == PlayerStates.MOVE_DOWN && player is Nyls)
            {
                base.OnCollide(player);
                onBreak();
            }
            else
            {
                // Only a Nyls moving down reaches the break here; every other case sets m_canBreak
                // to false.
                m_canBreak = false;
            }
        }

        private void onBreak()
        {
            m_mustBreak = false;
            if (m_breakWithSound)
            {
                AudioEngine.PlayFx("Environnement", "Breakable", false);
                Vector2 pos = GetCenterPosition() - gameposition;
                ParticleManager.PlayParticle("breakable_explosion", pos, this);
            }
            // Removal is flagged whether or not the effects played.
            po.ToRemove = true;
        }

        public override void OnCollide(GameObject obj)
        {
            if (obj is Player)
            {
                m_onPlayerCollid = true;
                onCollidUpdate();
                // Ywok is tested only at the moment of collision; update's per-frame recheck
                // covers only Nyls.
                if (obj.po.m_State == PlayerStates.MOVE_DOWN && obj is Ywok)
                {
                    base.OnCollide(obj);
                    onBreak();
                }
            }
        }

        public override void onTopCollid(GameObject obj)
        {
            OnCollide(obj);
            // The jump is reset for every landing except a Nyls moving down, which is the case
            // that has just broken the block.
            if (!(obj is Nyls) || obj.po.m_State != PlayerStates.MOVE_DOWN)
                obj.resetJump();
        }

        public override Rectangle GetPrimitive()
        {
            Rectangle bb = new Rectangle((int)gameposition.X, (int)gameposition.Y, po.primitive.Width, po.primitive.Height);
            return bb;
        }
        public override string getTechniqueName()
        {
            return "breakable";
        }

        public override void update(GameTime dt)
        {

            if (m_onPlayerCollid)
            {
                onCollidUpdate();
            }
            // m_mustBreak is public and read once per frame; when it is set, the block breaks
            // without any player test.
            if (m_mustBreak)
                onBreak();
            base.update(dt);

            m_WallNormal = Vector2.Zero;

        }

    }
}
