/*
 * This is a scripted NPC that keeps cycling random taunt animations until outside code calls
 * forceChangeState. That call moves it into a shout-and-takeoff, fall or eject sequence. Each
 * update applies m_ejectForce, and once takeoff is done it also applies a steady flight force.
 * Animation steps happen only when the current clip reaches its last frame or a forced change is
 * pending. A forced change therefore takes effect on the next update instead of waiting for the
 * clip to end. intialise sets up collision filtering and restitution, and the takeoff and eject
 * steps later clear restitution.
 */
using System;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.PNJ
{
    class DyerChallenge : gamePnj
    {
        /// <summary>
        /// Chooses which sequence handler update calls at clip end. It starts as TAUNT, and outside
        /// code changes it through forceChangeState.
        /// </summary>
        public dyerChallengeStat m_DyerState;
        /// <summary>
        /// Applied on every update whatever the state. It stays zero until something outside this
        /// class assigns it.
        /// </summary>
        public Vector2 m_ejectForce;
        public bool m_canFly = false;
        /// <summary>
        /// Makes the next update run the state handler even if the clip has not ended. update
        /// clears it straight away.
        /// </summary>
        public bool m_forceChangeAnim = false;
        public DyerChallenge(pnj po, LevelContainer l) :
            base(po, l)
        {
            m_DyerState = dyerChallengeStat.TAUNT;
            m_state = PNJState.ASKING;
            m_ejectForce = Vector2.Zero;
        }

        public override void intialise()
        {
            base.intialise();
            // Centres the NPC on its primitive, shifted 40 units along Y. For example, a primitive
            // at (100,200) of size 60x80 gives a centre of (130,280).
            setCenterPosition(new Vector2(GetPrimitive().X + GetPrimitive().Width / 2, GetPrimitive().Y + GetPrimitive().Height / 2 + 40));
            m_noFlip = true;
            po.m_canMove = true;
            playDyerTaunt();
            m_fixture._filter.categoryBits = 32;
            // The mask includes this fixture's own category bit 32. Under Box2D's two-way
            // category/mask test, two fixtures with this setup can collide with each other.
            m_fixture._filter.maskBits = 32 | 8 | 2 | 1 | 16;
            cSolver.m_collidWith = COLLID_WITH.ALL;
            cSolver.m_Restitution = COLLID_WITH.PLAYER | COLLID_WITH.PNJ;
            cSolver.m_type = COLLID_WITH.PNJ;

            // The constructor sets TAUNT, so this only fires if m_DyerState was changed between
            // construction and intialise.
            if (m_DyerState == dyerChallengeStat.SHOUT)
                po.ToRemove = true;

        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            applyForce(m_ejectForce);

            if (m_canFly)
            {
                int direction = 1;
                if (po.m_direction == Direction.Left)
                    direction *= -1;
                // Force is 30 × (-0.05·dir, -0.7). Facing right gives (-1.5,-21) and facing left
                // gives (1.5,-21), so the sideways drift is small and opposite to the facing.
                applyForce(30 * (new Vector2(-0.05f * direction, -0.7f)));
            }

            if (m_apm.IsLastFrame || m_forceChangeAnim)
            {
                // Cleared before dispatch so a forced change triggers only one handler call.
                m_forceChangeAnim = false;
                // The state does not change inside these handlers, so at most one of the four
                // branches runs per update.
                if (m_DyerState == dyerChallengeStat.TAUNT)
                    playDyerTaunt();
                if (m_DyerState == dyerChallengeStat.SHOUT)
                    updateDyerShout();
                if (m_DyerState == dyerChallengeStat.FALL)
                    updateFall();
                if (m_DyerState == dyerChallengeStat.EJECT)
                    updateEject();
            }

        }

        //Dyer Eject
        private void updateEject()
        {
            // The eject clip is set only once. Later calls at its last frame find the name already
            // matching and do nothing, so the clip is left as it is.
            if (m_apm.GetCurrentAnimationName().
                CompareTo("classic_ejected") != 0)
            {
                cSolver.m_Restitution = COLLID_WITH.NONE;
                m_apm.SetAnimation("classic_ejected", true);
            }
        }


        //Dyer Fall
        private void updateFall()
        {

            // Works in two steps. The first call starts the fall clip, stops movement and plays
            // the sound. The call at the end of that clip marks the object for removal.
            if (m_apm.GetCurrentAnimationName().
                CompareTo("classic_fall") == 0)
            {
                po.ToRemove = true;
            }
            else
            {
                po.m_canMove = false;
                m_apm.SetAnimation("classic_fall", true);
                playSound("PNJs", "Dyer_fall");
            }
        }

        //Dyer Shout
        private void updateDyerShout()
        {

            // Moves one step along shout → takeoff → takeoff_loop each time the current clip ends.
            // Once in the loop, further calls change nothing.
            if (m_apm.GetCurrentAnimationName().
                CompareTo("classic_takeoff_loop") == 0)
            {
                //never here
            }
            else if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_takeoff") == 0)
            {
                // Restitution is cleared and flight enabled only when the takeoff clip finishes,
                // which is when update starts applying the upward force.
                cSolver.m_Restitution = COLLID_WITH.NONE;
                po.m_canMove = true;
                m_canFly = true;

                m_apm.SetAnimation("classic_takeoff_loop", true);
            }
            else if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_shout") == 0)
            {
                playSound("PNJs", "Dyer_takeoff");
                m_apm.SetAnimation("classic_takeoff", true);
            }
            else
            {
                m_apm.SetAnimation("classic_shout", true);
                playSound("PNJs", "Dyer_shout");
            }
        }

        public override bool IsInFrustrum(RenderManager renderManager)
        {
            // Reports the NPC as in view whatever the camera position is.
            return true;
        }

        private void playDyerTaunt()
        {
            // The same number picks both the taunt clip suffix and the taunt sound suffix, so each
            // animation stays paired with its sound.
            int random = (int)FlynTools.RandomBetween(1, 4);
            m_apm.SetAnimation("classic_taunt" + random, true);
            clearEmiter();
            playSound("PNJs", "Dyer_taunt_" + random);
        }

        public void forceChangeState(dyerChallengeStat newState)
        {
            // Clears the emitter before switching so particles from the previous state do not
            // carry over.
            clearEmiter();
            m_DyerState = newState;
            m_forceChangeAnim = true;
        }

        public void lockCollision()
        {
            // Turns off collision with everything in the solver, while the fixture filter set in
            // intialise stays as it was.
            cSolver.m_collidWith = COLLID_WITH.NONE;
        }



        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
        /*
         *  @overide
         *  Pour prendre en compte la map
         */

        protected override void SetGfxParams(RenderManager renderManager)
        {
            base.SetGfxParams(renderManager);
            Vector2 halfSize = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2.0f;
            Vector2 pos = (GetCenterPosition() - renderManager.Camera.Position * new Vector2(1, -1)) * renderManager.Camera.m_ResolutionZoom + halfSize;

        }
    }
}
