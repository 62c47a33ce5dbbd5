/*
 * Pets are placed creatures that count as unlocked once Flyn sings next to them. pet tracks
 * contact with Flyn and advances its animation by a fixed step only while it is on screen. It
 * switches animation names between the classic_ and subtil_ sets when the vision layer changes. On
 * the first song it runs the scripts listed in scriptId and swaps its particle effects. Serplante
 * adds the singing logic: it sums m_singTime while Flyn holds special jump in contact, starts its
 * chorus once that sum passes Constants.singTime, and afterwards restarts the chorus whenever Flyn
 * sings again.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Actor.Players;
using ToMapEditor.Selectable;
using DrateLin.Engine.Script;

namespace DrateLin.Actor.Pet
{
    class pet : GameObject
    {
        /// <summary>
        /// Sung time added by subclasses; it is reset to 0 each time Flyn starts a contact.
        /// </summary>
        public float m_singTime;
        public bool m_PlayerColliding;

        /// <summary>
        /// The Flyn currently in contact, or null.
        /// </summary>
        public GameObject m_collidingObj;

        /// <summary>
        /// Handle of the particle system started most recently, kept so it can be force-killed when
        /// the first song begins.
        /// </summary>
        public DrateLin.Engine.ToMapParticule.ParticleGameSystem m_activeSystem;


        private int m_petID;
        /// <summary>
        /// Offset added to the bubble particle's position at initialisation; it is zero unless set
        /// before intialise.
        /// </summary>
        public Vector2 m_particleRelativePosition;
        public string prefix;
        
        public Vision_Layer lastVision;

        /// <summary>
        /// Passed as the only parameter to single-word Pet scripts; Serplante sets it to 5.
        /// </summary>
        public int hudVignetteName = 0;

        public pet(petEditor po, LevelContainer l)
            : base(po, l)
        {
            po.m_canMove = false;
            m_collidingObj = null;
        }
        public override void intialise()
        {
            // The pet ID is read from the fourth character of scriptId; a scriptId shorter than
            // four characters (the editor's default "0") or a non-digit leaves the ID at 0.
            char[] tat = po.scriptId.ToCharArray();
            m_petID = 0;
            if (tat.Length > 3) int.TryParse(tat[3].ToString(), out m_petID);
            base.intialise();
            cSolver.m_collidWith = COLLID_WITH.PLAYER;

            cSolver.m_Restitution = COLLID_WITH.NONE;
            // The body's user data gets a new PNJContactSolver, which is a separate object from
            // the cSolver configured above.
            m_body._userData = new PNJContactSolver(this, LevelLoader.GameContext);
            // gameposition starts at the primitive's X and at its Y minus half its height;
            // GetPrimitive uses it as the corner of the box.
            gameposition = new Vector2(po.primitive.X, po.primitive.Y - po.primitive.Height/2);

            // Particle positions are relative to gameposition, so the effect sits at the centre
            // offset plus m_particleRelativePosition.
            Vector2 pos = GetCenterPosition() - gameposition + m_particleRelativePosition;
            m_activeSystem = ParticleManager.PlayParticle("pets_bulles_notes", new Vector2(pos.X, pos.Y), this);

            // Stores the current vision so that visionUpdate reacts only to a change.
            lastVision = LevelLoader.GameContext.vision;
        }
        public override Rectangle GetPrimitive()
        {
            Rectangle bb = new Rectangle((int)gameposition.X, (int)gameposition.Y, po.sprite.Width, po.sprite.Height);
            return bb;
        }


        public override void executeIA()
        {
        }

        public override void OnCollide(GameObject obj)
        {
            // Only Flyn counts as a singer, and every new contact resets the sung time, so singing
            // must be held within one continuous contact; base.OnCollide still runs for every
            // object.
            if (obj is Flyn)
            {
                m_singTime = 0;
                m_PlayerColliding = true;
                m_collidingObj = obj;
            }
            base.OnCollide(obj);
        }




        public virtual void firstSing()
        {
            FirstSingScript();
            Vector2 pos = GetCenterPosition() - gameposition;
            // Kills whatever m_activeSystem holds, which is the bubble effect from intialise,
            // before the transition effects start.
            ParticleManager.forceKillParticle(m_activeSystem);
            AudioEngine.PlayFx("Familiers", "Pet_release", false);
            m_activeSystem = ParticleManager.PlayParticle("pets_transition", new Vector2(pos.X, pos.Y + GetPrimitive().Height / 2), this);
            // Both effects start at the centre offset shifted by half the box height; only the
            // notes system's handle is kept in m_activeSystem.
            m_activeSystem = ParticleManager.PlayParticle("pets_notes", new Vector2(pos.X, pos.Y + GetPrimitive().Height / 2), this);
        }

        private void FirstSingScript()
        {
            // Each line of scriptId is one script call, with its words separated by spaces.
            string[] scriptsNames = po.scriptId.Split('\n');
            foreach(string names in scriptsNames)
            {
                string[] splitedScriptName = names.Split(' ');
                // A line that is a single word containing Pet runs that script with
                // hudVignetteName as its only parameter and adds one to the unlocked-pet count;
                // for Serplante that parameter is "5".
                if(splitedScriptName[0].Contains("Pet") && splitedScriptName.Length == 1)
                {
                    string[] param = {hudVignetteName.ToString()};
                    ScriptInstance inst = LevelLoader.getScript(splitedScriptName[0]);
                    inst.m_parent = this;
                    ScriptManager.RunOnly(inst, param);

                    LevelLoader.GameContext.CurrentLevelContext.m_nbPetUnlocked++;
                }
                else
                {
                    // Any other line runs the script named by its first word and passes every
                    // word, the name included, as parameters: "Show a b" passes {"Show", "a",
                    // "b"}.
                    string[] param = splitedScriptName;
                    ScriptInstance inst = LevelLoader.getScript(splitedScriptName[0]);
                    inst.m_parent = this;
                    ScriptManager.RunOnly(inst, param);
                }
            }
        }

        public override void LeaveContact(GameObject obj)
        {
            if (obj is Flyn)
            {
                m_PlayerColliding = false;
                m_collidingObj = null;
            }
            base.LeaveContact(obj);
        }



        public override void update(GameTime dt)
        {
            // The animation advances by a fixed 0.016 per frame, ignoring dt, and only while in
            // the frustum; base.update is not called.
            if (m_isInFrustrum)
            {
                SetGfxParams(LevelLoader.Game.RenderManager);
                m_apm.Advance(0.016f);
            }
        }

        public override void Draw(RenderManager rm)
        {
            // The transition shader is switched off for this draw only and switched back on
            // afterwards.
            rm.ShaderManager.applyTransition = false;
            angle = -po.rotation;
            rm.TexQuadRenderer.m_wrapRatio = Vector2.One;
            base.Draw(rm);
            rm.ShaderManager.applyTransition = true;
        }
        public virtual void visionUpdate()
        {
            if (!(lastVision == LevelLoader.GameContext.vision))
            {
                string curAnimName = m_apm.GetCurrentAnimationName();
                string tmp;
                if (LevelLoader.GameContext.vision == Vision_Layer.SUBTIL)
                {
                    // The Substring lengths equal the prefix lengths, since classic_ has eight
                    // characters and subtil_ seven, so classic_chorus becomes subtil_chorus; the
                    // current name must carry the other prefix.
                    tmp = curAnimName.Substring(8);
                    prefix = "subtil_";
                    curAnimName = prefix + tmp;
                }
                else
                {
                    tmp = curAnimName.Substring(7);
                    prefix = "classic_";
                    curAnimName = prefix + tmp;
                }
                lastVision = LevelLoader.GameContext.vision;
                m_apm.SetAnimation(curAnimName, false);
            }
        }
    }
    class Serplante : pet
    {
        public Serplante(petEditor po, LevelContainer l)
            : base(po, l)
        {
            po.m_canMove = false;
            prefix = "classic_";
            // FirstSingScript sends this value to the Pet script.
            hudVignetteName = 5;
        }

        public override void intialise()
        {
            base.intialise();
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));

            // prefix is classic_ here; visionUpdate switches it later.
            m_apm.SetAnimation(prefix+"static_map", true);
        }

        public void OnCollideUpdate()
        {
            if (this is Serplante)
            {
                if (m_collidingObj is Flyn)
                {
                    Flyn fly = m_collidingObj as Flyn;
                    if (fly.SpecialJumpDown())
                    {
                        // Adds a fixed 16 per frame rather than the elapsed time, so the threshold
                        // counts frames: N held frames add 16 × N.
                        m_singTime += 16;
                    }
                }
            }
        }

        public override void OnCollide(GameObject obj)
        {
            base.OnCollide(obj);
        }

        public override void update(GameTime dt)
        {
            if (!m_isInFrustrum)
            {
                // Off screen, the song stops and nothing else updates, including the animation.
                StopSound("Serplante_song");
            }
            else
            {
                // The order matters: animation names are first switched to the current vision,
                // then singing is summed, the animation is advanced, and the state machine reads
                // the result.
                visionUpdate();
                if (m_collidingObj != null)
                {
                    OnCollideUpdate();
                }
                base.update(dt);
                stateMachineUpdate();
            }
        }

        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }

        private void stateMachineUpdate()
        {
            bool playerIsFlyn = LevelLoader.getPlayer() is Flyn;

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix+"static_map") == 0 || m_apm.GetCurrentAnimationName().CompareTo(prefix+"static_map_emote") == 0)
            {
                // Leaves the idle loop once the sung time passes Constants.singTime; firstSing
                // runs the scripts and effects, and return skips the remaining checks for this
                // frame.
                if (m_singTime > Constants.singTime)
                {
                    m_apm.SetAnimation(prefix + "start_chorus", true);
                    firstSing();
                    return;
                }
                if (m_apm.IsLastFrame)
                {
                    // At the end of an idle loop, a RandomBetween(0, 7) result below 2 plays the
                    // emote; an emote is never chosen right after another emote.
                    if (FlynTools.RandomBetween(0, 7) < 2 && m_apm.GetCurrentAnimationName().CompareTo(prefix+"static_map_emote") != 0)
                    {
                        AudioEngine.PlayFx("Familiers", "Serplante_map_emote", false);
                        m_apm.SetAnimation(prefix + "static_map_emote", true);
                    }
                    else
                        m_apm.SetAnimation(prefix + "static_map", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // The chorus repeats while Flyn is the current player, touching the pet and
                    // holding special jump; otherwise the song stops and chorus_end plays.
                    if (LevelLoader.getPlayer().SpecialJumpDown() && playerIsFlyn && m_PlayerColliding)
                    {
                        m_apm.SetAnimation(prefix + "chorus", true);
                    }
                    else
                    {
                        StopSound("Serplante_song");
                        m_apm.SetAnimation(prefix + "chorus_end", true);
                    }
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "start_chorus") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    // start_chorus leads to chorus_start, and the end of chorus_start starts the
                    // song and enters chorus.
                    playSound("Familiers", "Serplante_chorus_start");
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_start") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    playSound("Familiers", "Serplante_song");
                    m_apm.SetAnimation(prefix + "chorus", true);
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "chorus_end") == 0)
            {
                if (m_apm.IsLastFrame)
                {
                    m_apm.SetAnimation(prefix + "static", true);
                    // Sung time is cleared after each chorus ends.
                    m_singTime = 0;
                }
            }

            if (m_apm.GetCurrentAnimationName().CompareTo(prefix + "static") == 0)
            {
                // After the first release, the chorus restarts from static at the end of any loop
                // in which Flyn is singing in contact, with no sung-time threshold.
                if (m_apm.IsLastFrame && LevelLoader.getPlayer().SpecialJumpDown() && playerIsFlyn && m_PlayerColliding)
                {
                    playSound("Familiers", "Serplante_chorus_start");
                    m_apm.SetAnimation(prefix + "chorus_start", true);
                    m_singTime = 0;
                }
            }
        }
    }
}
