/*
 * Non-player characters that face the player, react to contact and change state when the player
 * sings next to them. gamePnj.update drives the shared flow. It kills the character when the
 * PNJKilled script variable is 1, except for DyerChallenge, and removes a dead one once its death
 * animation ends. It also adds to singTime in milliseconds while the player touches the character
 * and holds special jump, then calls the myPrivateMachine hook. Medy runs a chorus loop driven by
 * singTime and a timed sad emote. Astep_Ping turns happy once Flyn has sung for more than 500 ms,
 * then plays a timed wing emote.
 */
using System;
using DrateLin.Engine;
using DrateLin.Engine.Script;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.PNJ
{
    public class gamePnj : GameObject
    {
        /// <summary>
        /// Set when a Player collides and cleared only when a Player leaves contact; update uses it
        /// to decide whether singTime may grow.
        /// </summary>
        public bool m_onCollid;

        public PNJState m_state;

        /// <summary>
        /// Milliseconds the player has held special jump while touching this character; it is reset
        /// to 0 on any frame where contact or the held button is missing.
        /// </summary>
        public int singTime;

        public Fmod.net.Event song;

        public Texture2D m_SpriteBulle { get; set; }

        /// <summary>
        /// Milliseconds until the next sad emote; Medy.update decrements it every frame.
        /// </summary>
        protected int emoteTimer = 5000;

        public gamePnj(pnj po, LevelContainer l)
            : base(po, l)
        {
            m_state = PNJState.ASKING;
        }

        public override void intialise()
        {
            base.intialise();
            m_fixture.SetFriction(1);
            po.m_canMove = false;
            // Replaces the solver made by base.intialise and points the body's user data at it, so
            // contacts go through the PNJ solver. m_collidWith is set afterwards, so that setting
            // lands on the new solver.
            cSolver = new PNJContactSolver(this, LevelLoader.GameContext);
            m_body._userData = cSolver;
            // Centres the body from the primitive and the sprite size: a primitive at (0, 400)
            // with a 200 by 160 sprite gives a centre of (100, 280).
            setCenterPosition(new Vector2(po.primitive.X+(po.sprite.Width/2), po.primitive.Y - ((3 * po.sprite.Height) / 4)));
            cSolver.m_collidWith = COLLID_WITH.PLAYER;
        }

        public virtual void setSadAnim()
        {
        }

        public override void OnCollide(GameObject obj)
        {
            if (obj is Player)
            {
                m_onCollid = true;
            }
        }
        public virtual void onCollideUpdate()
        {
            if (m_state == PNJState.HAPPY)
            {
            }
        }
        public virtual void SetHappyFace()
        {
            m_state = PNJState.HAPPY;
            setAnimation("transformation", true);
            AudioEngine.StopMusic();
        }

        public override Rectangle GetPrimitive()
        {
            Rectangle bb = base.GetPrimitive();

            
            return bb;
        }
        public override void executeIA()
        {
            // Faces whichever side the player's centre is on; an equal X counts as left.
            if (LevelLoader.getPlayer().GetCenterPosition().X > GetCenterPosition().X)
            {
                po.m_direction = Direction.RIGHT;
            }
            else
            {
                po.m_direction = Direction.LEFT;
            }
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            if (this is DyerChallenge) // We dont wanna die with the PNJ on dyerChallenge
            {
            }
            else
                if (ScriptManager.GetGlobalVariable("PNJKilled") == 1 && m_state != PNJState.DEAD)
                {
                    // This runs once, because playDeath sets DEAD; on later frames the else branch
                    // runs, and removal waits for the death animation's last frame.
                    playDeath();
                }
                else
                {

                    if (m_state == PNJState.DEAD)
                    {
                        if (m_apm.IsLastFrame)
                        {
                            po.ToRemove = true;
                        }
                    }

                    if (m_onCollid)
                    {
                        onCollideUpdate();
                        // onCollideUpdate runs before singTime changes, so subclass checks see the
                        // total from the previous frame.
                        if (LevelLoader.getPlayer().SpecialJumpDown())
                        {
                            // With 16 ms frames, 32 held frames give 512 ms.
                            singTime += dt.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            singTime = 0;
                        }
                    }
                    else
                    {
                        singTime = 0;
                    }
                    // The hook runs every frame except for a DyerChallenge and the frame on which
                    // playDeath is triggered.
                    myPrivateMachine();
                }
        }

        public virtual void myPrivateMachine()
        {
        }

        public virtual void playSadEmote()
        {
            // The default sad emote holds the static animation without restarting it.
            setAnimation("static", false);
        }

        public virtual void playEmote()
        {
        }
        public override void LeaveContact(GameObject obj)
        {
            if (obj is Player)
            {
                base.LeaveContact(obj);
                m_onCollid = false;
            }
        }
        public virtual void playDeath()
        {

            // Emitters stop before the death animation starts; the DEAD state makes update remove
            // the object once that animation reaches its last frame.
            stopAllEmitters();
            setAnimation("classic_death", true);
            m_state = PNJState.DEAD;
        }
        public virtual void playEndTransformScript()
        {
            // Only challenge levels run the generic end-of-challenge script and restore the normal
            // level music; elsewhere the method does nothing.
            if (LevelLoader.isChallenge)
            {
                string[] param = { "EndChallengeGeneric" };
                ScriptInstance inst = LevelLoader.getScript(param[0]);
                ScriptManager.RunOnly(inst);
                LevelLoader.playNormalLevelMusic();
            }
        }
        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }

        public void setAnimation(string name, bool restart)
        {
            // Calls made before an animation player exists are ignored.
            if (m_apm == null)
                return;
            m_apm.SetAnimation(name, restart);
        }
    }
    class Medy : gamePnj
    {
        public Medy(pnj po, LevelContainer l)
            : base(po, l)
        {
            m_state = PNJState.ASKING;
            m_noFlip = true;
        }
        public override void intialise()
        {
            base.intialise();
            // Recentres from the primitive after base.intialise: a primitive at (0, 400) sized 200
            // by 100 gives a centre of (50, 575).
            setCenterPosition(new Vector2(GetPrimitive().X + GetPrimitive().Width / 4, GetPrimitive().Y + GetPrimitive().Height / 2 + 125));

            // The constructor sets ASKING, so the else branch runs only if the state changed
            // between construction and intialise.
            if (m_state == PNJState.ASKING)
                setAnimation("classic_static_map", true);
            else
            {
                setAnimation("classic_static", true);
                playEndTransformScript(); // If we are loading a level where the PNJ is happy, we must update the state of the challenge
            }
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            string currentAnimationName = m_apm.GetCurrentAnimationName();

            // When the wake-up chorus started by SetHappyFace ends, the challenge end script runs
            // and the idle happy loop begins.
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playEndTransformScript();
                    setAnimation("classic_static", true);
                }
            }
            // Counts down in every state; playSadEmote compares it with zero.
            emoteTimer -= dt.ElapsedGameTime.Milliseconds;
            if (m_state == PNJState.HAPPY)
            {
                playEmote();
            }
            if (m_state == PNJState.ASKING)
            {
                playSadEmote();
            }
        }
        public override void playDeath()
        {
            base.playDeath();
        }

        /// <summary>
        /// Happy loop: classic_static repeats until singTime is above zero at its last frame, which
        /// happens only while the player is touching and holding special jump; then the song and
        /// the chorus start. Each chorus cycle repeats with another chorus sound while singing
        /// continues; otherwise the song stops and classic_static returns.
        /// </summary>
        public override void playEmote()
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    if (singTime > 0)
                    {
                            playSound("PNJs", "Medy_song");
                            playSound("PNJs", "Medy_chorus");
                            setAnimation("classic_chorus", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo("classic_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    if (singTime > 0)
                    {
                        setAnimation("classic_chorus", true);
                        playSound("PNJs", "Medy_chorus");
                    }
                    else
                    {
                        StopSound("Medy_song");
                        setAnimation("classic_static", true);
                    }
                }
            }
        }

        public override void playSadEmote()
        {
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_static_map") == 0)
            {
                // Starting from 5000 ms, the first emote plays at the end of the first static loop
                // after about five seconds, which is roughly 313 frames at 16 ms.
                if (m_apm.IsLastFrame && emoteTimer < 0)
                {
                    setAnimation("classic_emote_map", true);
                    // This value only lasts while the emote plays, because the end of the emote
                    // resets the timer to 5000.
                    emoteTimer = 50000;
                }
            }
            if (m_apm.GetCurrentAnimationName().CompareTo("classic_emote_map") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                        setAnimation("classic_static_map", true);
                        emoteTimer = 5000;
                }
            }
        }

        public override void SetHappyFace()
        {
            base.SetHappyFace();
            // Replaces the transformation animation set by base.SetHappyFace with the chorus
            // start; Medy.update handles the end of that chorus start.
            setAnimation("classic_start_chorus", true);
            AudioEngine.PlayFx("PNJs", "AstralZ_wakeup", false);
            AudioEngine.StopMusic();
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
    }

    class Astep_Ping : gamePnj
    {
        /// <summary>
        /// Milliseconds until the next wing emote; it is decremented on each update.
        /// </summary>
        public float m_EmotTiming;

        public Astep_Ping(pnj po, LevelContainer l)
            : base(po, l)
        {
            m_state = PNJState.ASKING;
        }

        public override void intialise()
        {
            base.intialise();
            po.m_direction = Direction.RIGHT;
            // base.intialise centred the body from the sprite; this recentres it 175 to the right
            // of the animation-based box.
            setCenterPosition(new Vector2(GetPrimitive().X + 175, GetPrimitive().Y + GetPrimitive().Height / 2));
            playSound("PNJs", "Ping_astep_static_sad");
            m_apm.SetAnimation("astep_ping_static_sad", true);
        }

        public override Rectangle GetPrimitive()
        {
            // The box is built from the animation size, not the editor size: an 800 by 400
            // animation gives a 200 by 200 box whose Y is 200 less than the primitive's. It reads
            // m_apm, so the animation player must already exist.
            Rectangle bb = new Rectangle(po.primitive.X, po.primitive.Y - m_apm.Height / 2, (m_apm.Width) / 4, m_apm.Height / 2);
            return bb;
        }
        public override Vector2 GetDrawdecalage()
        {
            // With that 200 by 200 box and a primitive 150 high, the offset is (450, -285).
            return new Vector2((350)+GetPrimitive().Width / 2, -35+ po.primitive.Height - (2 * GetPrimitive().Height));
        }

        public override void SetHappyFace()
        {
             // Unlike the base version, this sets HAPPY directly and stops the sad loop sound
             // before the transform plays.
             AudioEngine.StopMusic();
             StopSound("Ping_astep_static_sad");
             playSound("PNJs", "Ping_astep_transform");
             m_state = PNJState.HAPPY;
             m_apm.SetAnimation("astep_ping_transform", true);
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }

        public override void onCollideUpdate()
        {
            base.onCollideUpdate();

            if (m_state == PNJState.ASKING)
            {
                // Only Flyn can wake it, after more than 500 ms of singing in contact; the ASKING
                // check stops this from firing again once the character is happy.
                if (LevelLoader.getPlayer() is Flyn && singTime > 500)
                {
                    SetHappyFace();
                }
            }
        }

        public override void update(GameTime dt)
        {
            m_EmotTiming -= dt.ElapsedGameTime.Milliseconds;
            if (m_state == PNJState.HAPPY)
            {
                // If the sad loop is still playing in the happy state, the transform starts so
                // that myPrivateMachine can finish it.
                if(m_apm.GetCurrentAnimationName().CompareTo("astep_ping_static_sad") == 0)
                {
                    m_apm.SetAnimation("astep_ping_transform", true);
                }
                if (m_apm.GetCurrentAnimationName().CompareTo("astep_ping_static_wing") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        // The wing idle loop repeats until m_EmotTiming drops below zero at the
                        // end of a loop.
                        if (m_EmotTiming < 0)
                        {
                            m_apm.SetAnimation("astep_ping_emote_wing", true);
                            playSound("PNJs", "Ping_astep_emote");
                        }
                        else
                        {
                            m_apm.SetAnimation("astep_ping_static_wing", true);
                        }
                    }
                }
                if(m_apm.GetCurrentAnimationName().CompareTo("astep_ping_emote_wing") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        m_apm.SetAnimation("astep_ping_static_wing", true);
                        // Random.Next(30) returns 0 to 29, so the next emote waits between 2000
                        // and 10700 ms.
                        m_EmotTiming =2000+300*FlynTools.Random.Next(30);
                    }
                }
                if(m_apm.GetCurrentAnimationName().CompareTo("astep_ping_open_mouth") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        m_apm.SetAnimation("astep_ping_open_mouth_static", true);
                    }
                }
            }
            else
            {
                
            }
            base.update(dt);
            // Set after base.update, so the character ends every update facing right whatever
            // direction was set earlier.
            po.m_direction = Direction.RIGHT;
        }
        public override void myPrivateMachine()
        {
            if (m_state == PNJState.ASKING)
            {
                // restart is false, so the sad loop is held without being restarted every frame.
                m_apm.SetAnimation("astep_ping_static_sad", false);
            }
            else
            {
                if(m_apm.GetCurrentAnimationName().CompareTo("astep_ping_transform") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        m_apm.SetAnimation("astep_ping_static_wing", true);
                        // The first wing emote comes after 1000 ms.
                        m_EmotTiming = 1000;
                        playEndTransformScript(); // If we are loading the level where the PNJ is happy, we must update the state of the challenge
                    }
                }
            }
        }
    }
}
