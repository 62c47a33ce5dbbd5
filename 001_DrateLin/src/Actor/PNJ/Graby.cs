/*
 * This is a tutorial NPC. In level 1 it starts sad in the ASKING state, and elsewhere it starts
 * HAPPY on its map pose. update moves it between animations by checking the current clip name and
 * whether its last frame is reached. When the player touches it, it resets every other Graby and
 * plays an appearance or tutorial-up clip. That clip starts a "grabby_text" particle effect and
 * makes the linked cache objects collide and fade in. po.Tag holds space-separated words: the
 * first names the target objects, and the second and optional third are button keys. Those keys
 * are resolved through the ControlerManager and written into the target's Scaleform text fields.
 * tutoTextIsDirty batches those writes so setTutoText runs at most once per update.
 */
using System;
using System.Collections.Generic;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Box2D.XNA.Testbed;
using System.Runtime;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Players;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor;
using DrateLin.Engine.ToMapParticule;
using DrateLin.Engine.Script;
using DrateLin.Controller;
using ScaleformNet;

namespace DrateLin.Actor.PNJ
{
    class Graby : gamePnj
    {
        /// <summary>
        /// A millisecond countdown reduced on each update. HAPPY refills it to 500 to refresh the
        /// tutorial text periodically, and ASKING refills it to 5000 between sad emotes.
        /// </summary>
        public float m_EmotTiming;

        /// <summary>
        /// Holds the "grabby_text" effect once started. A null value means CheckDrawTuto may start
        /// it again, which is why HideOtherGraby nulls it on the other Grabys.
        /// </summary>
        public ParticleGameSystem m_particuleSystem;

        public ControlerManager m_controlerManager;
        /// <summary>
        /// Starts true so the first update writes the button text. It is set again on vision
        /// switches, timer expiry and some animation changes.
        /// </summary>
        public bool tutoTextIsDirty = true;


        public Graby(pnj po, LevelContainer l, ControlerManager cm) : base(po, l)
        {
            m_controlerManager = cm;
            // Shifts the editor position by (-80,+80). For example, (1000,300) becomes (920,380).
            po.position -= new Vector2(80, -80);
            if (LevelLoader.m_levelId == 1)
            {
                m_state = PNJState.ASKING;
            }
            else
            {
                m_state = PNJState.HAPPY;
            }

            m_noFlip = true;

        }

        public override void intialise()
        {
            base.intialise();
            // Uses the top-left corner of the overridden primitive as the centre, not its middle.
            setCenterPosition(new Vector2(GetPrimitive().X, GetPrimitive().Y));
            if (LevelLoader.m_levelId == 1)
            {
                setSadAnim();
            }
            else
            {
                setAnimation("classic_static_map", true);
                // Outside level 1 the NPC is already in its transformed form, so its
                // end-of-transform script runs at once.
                playEndTransformScript();
            }

            // Marked visible so the first update is not skipped before IsInFrustrum has run.
            m_isInFrustrum = true;
        }


        public override void SetHappyFace()
        {
            m_noFlip = true;
            // Does nothing while no clip name is set, so calls that come before the animation
            // player is set up have no effect.
            if (string.IsNullOrEmpty(m_apm.GetCurrentAnimationName()))
                return;
            m_state = PNJState.HAPPY;
            setAnimation("classic_transform", true);
            AudioEngine.StopFx("Graby", "GrabySadLoop");
            AudioEngine.PlayFx("Graby", "GrabyTransform", false);



        }

        public override void setSadAnim()
        {
            setAnimation("classic_static_sad", true);
        }
        #region -----------------  MAP  -----------------
        /// <summary>
        /// On redéfinit la hitbox pour la faire moins grande dans la map
        /// Géométrie de l'emplacement dans la map
        /// </summary>
        public override Rectangle GetPrimitive()
        {
            // Replaces the editor hitbox with one offset by (+520,-165) and a quarter of the
            // sprite size. For example, a 400x320 sprite gives a 100x80 box.
            Rectangle _primitive = new Rectangle(
                po.primitive.X + 520,
                po.primitive.Y - 165,
                po.sprite.Width / 4, po.sprite.Height / 4);

            return _primitive;
        }
        #endregion

        public void HideOtherGraby()
        {
            //generalt code to do that
            List<GameObject> l = LevelLoader.getObjectsByName("graby");
            // Only objects named "graby" that really are Graby instances, other than this one, go
            // back to the map pose and lose their effect reference. The caller keeps its own
            // state.
            foreach (GameObject g in l)
            {
                Graby graby = g as Graby;
                if (graby != null)
                {
                    if (graby == this)
                        continue;
                    graby.setAnimation("classic_static_map", true);

                    graby.m_particuleSystem = null;
                }
            }

        }

        #region ----------------- FRUSTRUM con-----------------
        public override bool IsInFrustrum(RenderManager renderManager)
        {
            m_isInFrustrum = true;
            // The box runs from primitive.Y − Height to primitive.Y. The NPC counts as visible
            // only while this box intersects the camera's scaled viewport.
            Rectangle rect = new Rectangle(
                po.primitive.X, po.primitive.Y - po.primitive.Height,
                po.primitive.Width, po.primitive.Height);
            if (!renderManager.Camera.ScaledViewport.Intersects(rect))
            {
                m_isInFrustrum = false;

            }
            return m_isInFrustrum;
        }
        #endregion

        //On est dans le vif du sujet.
        public override void update(GameTime dt)
        {
            // Off-screen NPCs are frozen, except on the first update, so that the initial text and
            // state still get set up.
            if (!m_isInFrustrum && !m_firstUpdate)
                return;
            // The button key written to the tutorial depends on the current vision, so a vision
            // switch forces a rewrite.
            if (LevelLoader.GameContext.isSwitching())
                tutoTextIsDirty = true;

            if (tutoTextIsDirty)
            {
                setTutoText();
                tutoTextIsDirty = false;
            }
            m_EmotTiming -= dt.ElapsedGameTime.Milliseconds;

            if (m_state == PNJState.HAPPY)
            {
                // While HAPPY, the text is rewritten every 500 ms in case the controller's button
                // labels changed.
                if (m_EmotTiming < 0)
                {
                    tutoTextIsDirty = true;

                    m_EmotTiming = 500;
                }
                UpdateCacheView();
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_transform") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        setAnimation("classic_static", true);
                        tutoTextIsDirty = true;
                        playEndTransformScript();
                    }
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_sad_emote_start") == 0)
                {
                    if (m_apm.IsLastFrame)
                        setAnimation("classic_static_sad_emote_static", true);
                }

                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_sad_emote_static") == 0)
                {
                    if (m_apm.IsLastFrame)
                        setAnimation("classic_static_sad_emote_stop", true);
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_sad_emote_stop") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        setAnimation("classic_transform", true);
                        AudioEngine.PlayFx("Graby", "GrabyTransform", false);
                        AudioEngine.StopFx("Graby", "GrabySadLoop");
                    }
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_map") == 0)
                {
                    // m_onCollid is kept by the base class. A player touching the map pose
                    // triggers the appearance clip, which CheckDrawTuto watches.
                    if (m_onCollid)
                    {
                        setAnimation("classic_apparition", true);
                        AudioEngine.PlayFx("Graby", "GrabyAppartion", false);

                        HideOtherGraby();
                    }
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_apparition") == 0)
                {
                    if (m_apm.IsLastFrame)
                        setAnimation("classic_tuto_static", true);
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static") == 0)
                {
                    if (m_onCollid)
                    {
                        HideOtherGraby();

                        setAnimation("classic_tuto_up", true);
                        AudioEngine.PlayFx("Graby", "GrabyTutoUp", false);

                    }
                }

                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_tuto_up") == 0)
                {
                    if (m_apm.IsLastFrame)
                        setAnimation("classic_tuto_static", true);
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_tuto_down") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        setAnimation("classic_static", true);
                    }
                }
            }
            if (m_state == PNJState.ASKING)
            {

                if (m_apm.GetCurrentAnimationName().
                                    CompareTo("classic_transform") == 0)
                {
                    // At the end of the transform clip in ASKING, the level script linked through
                    // po.scriptId is run.
                    if (m_apm.IsLastFrame)
                    {
                        setAnimation("classic_static", true);
                        var script = LevelLoader.getScript(po.scriptId);
                        ScriptManager.RunOnly(script);
                    }
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_sad") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        // When the sad loop ends with the timer expired, the timer is refilled to
                        // 5000 and the method returns early. That skips base.update and
                        // CheckDrawTuto for this frame.
                        if (m_EmotTiming < 0)
                        {

                            m_EmotTiming = 5000;
                            return;
                        }


                    }
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_sad_emote_start") == 0)
                {
                    if (m_apm.IsLastFrame)
                        setAnimation("classic_static_sad_emote_static", true);
                }

                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_sad_emote_static") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {

                        // The emote's static phase repeats until the countdown has gone below
                        // zero.
                        if (m_EmotTiming < 0)
                        {
                            setAnimation("classic_static_sad_emote_stop", true);
                        }
                    }
                }
                if (m_apm.GetCurrentAnimationName().
                    CompareTo("classic_static_sad_emote_stop") == 0)
                {
                    if (m_apm.IsLastFrame)
                    {
                        setAnimation("classic_static_sad", true);
                        // Goes back to the sad loop with a fresh 5-second wait.
                        m_EmotTiming = 5000;
                    }
                }

            }
            // The base update runs after the state logic, and CheckDrawTuto runs after that.
            base.update(dt);
            CheckDrawTuto();
        }


        void setTutoText()
        {
            //split tags

            string[] tagTabs = this.po.Tag.Split(' ');
            // Needs at least a target name and a button key. For example, a Tag of "door jump"
            // writes the "jump" button text into the tutorial field of the first object named
            // "door".
            if (tagTabs.Length < 2)
                return;
            List<GameObject> objList = LevelLoader.getObjectsByName(tagTabs[0]);
            string BtnTxt = m_controlerManager.getButtonText(tagTabs[1]);
            if (tagTabs.Length > 2)
            {

                // A third word switches to the multi-field variant, which can replace the button
                // text with that of the third key.
                BtnTxt = MultiViewTutos(tagTabs, BtnTxt, objList[0]);

            }
            else
            {
                GFXValue val = new GFXValue(BtnTxt);
                if (objList[0].m_apm != null)
                    objList[0].m_apm.SetVariable("_root.tuto.btnInstance.animText.text", val);
                // The GFXValue is disposed right after being handed to the movie.
                val.Dispose();
            }

        }

        private string MultiViewTutos(string[] tagTabs, string BtnTxt, GameObject cache)
        {
            var list = new List<GFXValue>();
            // Tells the target movie, through its _root.isDayVision function, whether the current
            // vision is ALL.
            list.Add(new GFXValue(LevelLoader.GameContext.vision == Vision_Layer.ALL));
            cache.m_apm.Invoke("_root.isDayVision", list);

            // In the day layer, the third tag word gives the button text in place of the second.
            if (LevelLoader.GameContext.vision == ToMapEditor.Selectable.Vision_Layer.DAY_LAYER)
                BtnTxt = m_controlerManager.getButtonText(tagTabs[2]);
            GFXValue val = new GFXValue(BtnTxt);

            // The same text goes into all three tutorial fields, so whichever one the movie shows
            // carries it.
            cache.m_apm.SetVariable("_root.tutoInne.btnInstance.animText.text", val);
            cache.m_apm.SetVariable("_root.tutoSubtil.btnInstance.animText.text", val);
            cache.m_apm.SetVariable("_root.tuto.btnInstance.animText.text", val);
            val.Dispose();
            foreach (GFXValue v in list)
            {
                v.Dispose();
            }
            return BtnTxt;
        }

        public void UpdateCacheView()
        {
            // Only while the tutorial is held open do the target cache objects become colliding
            // and fade in. Alpha is multiplied by 5 each update and clamped to [0,1], so 0.1 goes
            // to 0.5 and then to 1.0. An alpha of 0 stays 0.
            if (m_apm.GetCurrentAnimationName().
                CompareTo("classic_tuto_static") == 0)
            {
                List<GameObject> list;
                list = LevelLoader.getObjectsByName(this.po.Tag.Split(' ')[0]);
                if (list == null)
                    return;
                foreach (GameObject g in list)
                {
                    gameCacheObjet cacheObj;
                    cacheObj = g as gameCacheObjet;
                    if (cacheObj != null)
                    {
                        cacheObj.colliding = true;
                        cacheObj.alpha = MathHelper.Clamp(cacheObj.alpha * 5, 0.0f, 1.0f);
                    }
                }
            }
        }

        public void CheckDrawTuto()
        {
            if (m_apm.GetCurrentAnimationName().
                CompareTo("classic_tuto_up") == 0)
            {
                // The effect starts from frame 65 of tuto_up and from frame 15 of apparition. In
                // both cases it needs at least one cache object with the tagged name.
                if (m_apm.CurrentFrame >= 65)
                {
                    List<GameObject> list;
                    list = LevelLoader.getObjectsByName(this.po.Tag.Split(' ')[0]);
                    foreach (GameObject g in list)
                    {
                        gameCacheObjet cacheObj = g as gameCacheObjet;
                        if (cacheObj != null)
                        {
                            if (m_particuleSystem == null)
                            {
                                // The effect is positioned relative to this actor: centre minus
                                // gameposition, then offset by (-120,-50).
                                Vector2 cacheTgtonCam =
                                    GetCenterPosition() - gameposition;
                                m_particuleSystem = ParticleManager.PlayParticle("grabby_text", cacheTgtonCam + new Vector2(-120, -50), this);
                            }
                        }
                    }
                }

            }
            if (m_apm.GetCurrentAnimationName().
                CompareTo("classic_apparition") == 0)
            {
                if (m_apm.CurrentFrame >= 15)
                {
                    List<GameObject> list;
                    list = LevelLoader.getObjectsByName(this.po.Tag.Split(' ')[0]);
                    if (list == null)
                        return;
                    foreach (GameObject g in list)
                    {
                        gameCacheObjet cacheObj = g as gameCacheObjet;
                        if (cacheObj != null)
                        {
                            if (m_particuleSystem == null)
                            {
                                Vector2 cacheTgtonCam =
                                    GetCenterPosition() - gameposition;
                                m_particuleSystem = ParticleManager.PlayParticle("grabby_text", cacheTgtonCam + new Vector2(-120, -50), this);
                            }
                            // During the appearance clip, the cache objects are made colliding and
                            // the text is re-dirtied on every frame from 15 onward.
                            cacheObj.colliding = true;
                            tutoTextIsDirty = true;
                        }
                    }

                }

            }
        }



        protected override void SetGfxParams(RenderManager renderManager)
        {
            Vector2 scale = Vector2.One * renderManager.Camera.m_ResolutionZoom;
            // Converts the movie position from world to screen. The Y of the camera position is
            // flipped, then the result is scaled by the zoom and shifted by half the game area.
            // For example, a centre of (500,300), a camera at (100,-50), zoom 1 and halfSize
            // (640,360) give (920,530) before the vertical half-height offset. The base
            // positioning is not called.
            Vector2 apmPos = GetCenterPosition() - new Vector2(120, 80);
            Vector2 halfSize = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2.0f;
            Vector2 pos = (apmPos - renderManager.Camera.Position *
                           new Vector2(1, -1)) * renderManager.Camera.m_ResolutionZoom +
                          halfSize;

            m_apm.SetRotation(angle);
            m_apm.SetScale(scale.X, scale.Y);
            m_apm.SetPosition(pos.X, pos.Y + (GetPrimitive().Height * renderManager.Camera.m_ResolutionZoom) / 2);
        }
        #region ----------------- Drawable con-----------------
        public override void Draw(RenderManager rm)
        {
            base.Draw(rm);
        }
        #endregion


        /// <summary>
        /// Overrides the base machine with no action.
        /// </summary>
        public override void myPrivateMachine()
        {

        }

        public override void OnCollide(GameObject obj)
        {
            // Only player contacts reach the base handler. Other objects touching the NPC are
            // ignored entirely.
            if (obj is DrateLin.Actor.Players.Player)
            {
                base.OnCollide(obj);
                HideOtherGraby();
                if (m_state == PNJState.ASKING)
                {
                    // The sad loop plays only while still ASKING. LeaveContact stops it under the
                    // same condition.
                    AudioEngine.PlayFx("Graby", "GrabySadLoop", false);
                }
            }
        }

        public override void LeaveContact(GameObject obj)
        {
            // The base handler runs for every object leaving contact, unlike OnCollide, which
            // passes on only the player.
            base.LeaveContact(obj);

            if (obj is DrateLin.Actor.Players.Player)
            {
                if (m_state == PNJState.ASKING)
                {
                    AudioEngine.StopFx("Graby", "GrabySadLoop");
                }
            }

        }
    }
}
