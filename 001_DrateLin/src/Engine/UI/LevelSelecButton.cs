/*
 * Drives one node of a level-select map. While the player rests on the node, collidUpdate reads
 * controller input each update and does one of three things: starts the level given by the node's
 * numeric Tag, hops to the best-aligned unlocked neighbour, or sends the player off the map.
 * Hopping also refreshes two shared backgrounds: the "LevelScreenSelector" preview sprite and the
 * "rappelScore" Scaleform panel, which setDatasText fills through a chain of set*ToScoreView
 * calls. Nodes whose names differ only in the last character form a group, and its "0"-ending
 * member is the base tree, which supplies the eye and pupil textures and is where the player
 * returns when leaving. Draw and getBestMatch check save data, so locked levels skip the base
 * sprite and are never chosen as movement targets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework.Content;
using ScaleformNet;
using DrateLin.Engine.Background;
using DrateLin.Actor.Gameobject;

namespace DrateLin.Engine.UI
{
    class LevelSelecButton : ToMapButton
    {
        /// <summary>
        /// Gates both collidUpdate and Draw: when false, the node ejects the player from contact
        /// and draws nothing. intialise sets it to true.
        /// </summary>
        public bool Activated = false;

        /// <summary>
        /// Used to load the preview sprite, the selection cursor and the challenge badge texture on
        /// demand.
        /// </summary>
        public TextureManager m_textureManager;

        
        public LevelSelecButton(PhysicObject po, LevelContainer l, TextureManager tm):base(po, l)
        {
            m_textureManager = tm;
        }

        public Texture2D LevelStateSprite
        {
            get;
            set;
        }
        /// <summary>
        /// DrawEye reads these from the base tree, not from the node being drawn, to size and place
        /// the eye and pupil quads.
        /// </summary>
        public Texture2D m_oeil
        {
            get;
            set;
        }
        public Texture2D m_pupille
        {
            get;
            set;
        }

        

        #region Initialisation

        /// <summary>
        /// Runs the base initialisation and then switches the node on. The parsed tag value is not
        /// kept.
        /// </summary>
        public override void intialise()
        {
            base.intialise();
            int i = 0;
            int.TryParse(po.Tag, out i);
            Activated = true;
        }

        /// <summary>
        /// Checks whether any outgoing link of this node targets the given name. Uses
        /// string.CompareTo, which compares with the current culture, so equality here means a
        /// culture comparison result of 0. collidUpdate uses a link named "exit" to treat jump as
        /// leaving the map.
        /// </summary>
        public bool buttonMapContainsName(string name)
        {
            foreach (NextButton nb in po.nextButtonMap)
            {
                if (name.CompareTo(nb.m_Button) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the linked button whose direction best matches the stick vector v. The link must
        /// score a dot product above 0.8, and its target's tag must be an unlocked level. The
        /// highest score wins. Example: links (1,0) and (0,1) with v=(0.9,0.2) give 0.9 and 0.2, so
        /// only the first link qualifies. v is not normalised, so a weaker push lowers every score.
        /// </summary>
        private  ToMapButton getBestMatch(Vector2 v)
        {
            float res = 0;

            // Stays empty when no link qualifies, and the final lookup is then done with that
            // empty name.
            string s = string.Empty;
            foreach (NextButton nb in po.nextButtonMap)
            {
                float d = Vector2.Dot(nb.direction, v);
                int id = getTagAsInt(nb.m_Button);

                if (d > 0.8 && d > res && LevelLoader.GameSaveData.isLevelUnlock(id))
                {
                    res = d;
                    s = nb.m_Button;
                }
            }
            return LevelLoader.GetObjInDictionnary(s) as ToMapButton;
        }
        /// <summary>
        /// Resolves a button name to its numeric tag. Returns -1 when no ToMapButton has that name.
        /// When the tag is not a number, int.TryParse leaves 0, so such a button reports level 0.
        /// </summary>
        private int getTagAsInt(string buttonName)
        {
            ToMapButton b = LevelLoader.getObjectByName(buttonName) as ToMapButton;
            if (b == null)
                return -1;

            int i = -1;
            int.TryParse(b.po.Tag, out i);
            return i;
        }

        /// <summary>
        /// Swaps the preview image shown on the "LevelScreenSelector" background. The texture is
        /// set as both the sprite and the subtile sprite, and nothing changes when the background
        /// or the texture is missing.
        /// </summary>
        private void setSpriteToViewer(string spriteName)
        {
            GameBackground bg = LevelLoader.getBgByName("LevelScreenSelector");
            if (bg != null)
            {
                Texture2D t = m_textureManager.Load(spriteName);
                
                if ( t != null)
                {
                   bg.m_EditorBg.sprite_subtile = bg.m_EditorBg.sprite = m_textureManager.Load(spriteName);
                }
            }
        }

        /// <summary>
        /// Refreshes the score panel for the level id in lvlIdtxt and returns silently if the text
        /// is not an integer. The id's last digit chooses the layout: for example, 20 hides the
        /// panel (ends in 0), 18 uses the boss layout, and 23 uses "classic" followed by the world
        /// id. Challenge levels take the challenge layout whatever their last digit.
        /// </summary>
        private void setDatasText(string lvlIdtxt)
        {
            int lvlId = 0;
            if (!int.TryParse(lvlIdtxt, out lvlId))
                return;
            AnimBackground bg = LevelLoader.getBgByName("rappelScore") as AnimBackground;
            if (bg != null)
            {
                bg.m_visible = (lvlId % 10 != 0);
                List<GFXValue> lgfx = new List<GFXValue>();
                if (LevelLoader.GameSaveData.isChallenge(lvlId))
                {
                    lgfx.Add(new GFXValue("challenge"));
                    bg.m_apm.Invoke("_root.setUIType", lgfx);
                    setChallengeLevelText(lvlId);
                }
                else
                {
                    if (lvlId % 10 == 8)
                    {
                        lgfx.Add(new GFXValue("boss"));
                        bg.m_apm.Invoke("_root.setUIType", lgfx); 
                        setBossLevelText(lvlId);
                    }
                    else
                    {
                        lgfx.Add(new GFXValue("classic"+LevelLoader.getWorldId()));
                        bg.m_apm.Invoke("_root.setUIType", lgfx);
                        setNormalLevelText(lvlId);
                    }
                }

                // Each GFXValue is disposed once the Invoke call has used it. Every Scaleform call
                // in this class follows the same build, invoke, dispose pattern.
                foreach (GFXValue gfx in lgfx)
                {
                    gfx.Dispose();
                }
            }
        }
        /// <summary>
        /// Fills the boss layout. The number passed to setBossVisible is the level id, plus 100
        /// when the stored death count exceeds 990 (level 18 becomes 118). After that it shows
        /// pollen, best score, wing bubbles and the bonus bubble.
        /// </summary>
        private void setBossLevelText(int lvlId)
        {
            LevelSaveData lsd = LevelLoader.GameSaveData.getLevelSaveData(lvlId, false);
            AnimBackground bg = LevelLoader.getBgByName("rappelScore") as AnimBackground;
            if (bg != null)
            {
                List<GFXValue> lgfx = new List<GFXValue>();
                int bossNum = lvlId;
                if (LevelLoader.GameSaveData.getLevelSaveData(bossNum, false).m_deathCount > 990)
                {
                    bossNum += 100;
                }
                lgfx.Add(new GFXValue(bossNum));
                lgfx.Add(new GFXValue(true));
                bg.m_apm.Invoke("_root.setBossVisible", lgfx);
                foreach (GFXValue gfx in lgfx)
                {
                    gfx.Dispose();
                }
                setPollenToScoreView(lsd, bg);
                setBestToScoreView(lsd, bg);
                setHelysToScoreView(lsd, bg);
                setHelysBonusToScoreView(lsd, bg);
            }
        }
        /// <summary>
        /// Fills the challenge layout. It passes the level id to setPnjVisible, plus 100 when that
        /// level's character is not yet saved, then fills the same score fields as the boss layout.
        /// </summary>
        private void setChallengeLevelText(int lvlId)
        {
            LevelSaveData lsd = LevelLoader.GameSaveData.getLevelSaveData(lvlId, false);
            AnimBackground bg = LevelLoader.getBgByName("rappelScore") as AnimBackground;
            if (bg != null)
            {
                List<GFXValue> lgfx = new List<GFXValue>();
                int pnjNum = lvlId;
                if (!LevelLoader.GameSaveData.isPNJSaved(pnjNum))
                {
                   pnjNum += 100;
                }
                lgfx.Add(new GFXValue(pnjNum));
                lgfx.Add(new GFXValue(true));
                bg.m_apm.Invoke("_root.setPnjVisible", lgfx);
                foreach (GFXValue gfx in lgfx)
                {
                    gfx.Dispose();
                }
                setPollenToScoreView(lsd, bg);
                setBestToScoreView(lsd, bg);
                setHelysToScoreView(lsd, bg);
                setHelysBonusToScoreView(lsd, bg);
            }
        }
        /// <summary>
        /// Fills the classic layout. It sets the three wing bubbles, the bonus bubble, pollen, best
        /// score and the pet icons. bg is null-checked only by setHelysToScoreView and the loop
        /// here. The later calls use it directly.
        /// </summary>
        private void setNormalLevelText(int lvlId)
        {
            LevelSaveData lsd = LevelLoader.GameSaveData.getLevelSaveData(lvlId, false);
            AnimBackground bg = LevelLoader.getBgByName("rappelScore") as AnimBackground;

            setHelysToScoreView(lsd, bg);

            if (bg != null)
            {
                // This loop writes bubbles 1 to 3 again after setHelysToScoreView above, by the
                // same rule, so both leave the same values showing.
                for (int i = 1; i < 4; i++)
                {
                    List<GFXValue> lgfx = new List<GFXValue>();
                    lgfx.Add(new GFXValue(i));
                    bool val = getBulleActive(lsd, i);
                    lgfx.Add(new GFXValue(val));
                    
                    bg.m_apm.Invoke("_root.setBulle", lgfx);
                    foreach (GFXValue gfx in lgfx)
                    {
                        gfx.Dispose();
                    }
                }
            }
            setHelysBonusToScoreView(lsd, bg);
            setPollenToScoreView(lsd, bg);
            setBestToScoreView(lsd, bg);
            setPetToScoreView(lsd, bg);
        }
        /// <summary>
        /// Lights pet icon i (1 to 3) when at least i pets were saved. Example: m_maxPetSaved = 2
        /// lights icons 1 and 2 and clears 3.
        /// </summary>
        private void setPetToScoreView(LevelSaveData lsd, AnimBackground bg)
        {
            for (int i = 1; i < 4; i++)
            {
                List<GFXValue> lgfx = new List<GFXValue>();
                lgfx.Add(new GFXValue(i));
                bool t = false;
                if (lsd.m_maxPetSaved >= i)
                {
                    t = true;
                }
                lgfx.Add(new GFXValue(t));
                bg.m_apm.Invoke("_root.setPet", lgfx);
                foreach (GFXValue gfx in lgfx)
                {
                    gfx.Dispose();
                }
            }
        }
        /// <summary>
        /// Sets bubble 4, the bonus bubble, which is lit only when pollen equals the level's
        /// maximum. The challenge test comes first here, so a challenge level whose id ends in 9
        /// uses 200, not 150.
        /// </summary>
        private void setHelysBonusToScoreView(LevelSaveData lsd, AnimBackground bg)
        {
            List<GFXValue> lgfx = new List<GFXValue>();
            lgfx.Add(new GFXValue(4));
            int maxPollen = 200;
            if (LevelLoader.GameSaveData.isChallenge(lsd.m_levelID))
                maxPollen = 200;
            else if (lsd.m_levelID % 10 == 9)
                maxPollen = 150;
            else
                maxPollen = 300;
            bool t = lsd.m_maxPollenCollected == maxPollen;
            lgfx.Add(new GFXValue(t));
            bg.m_apm.Invoke("_root.setBulle", lgfx);
            foreach (GFXValue gfx in lgfx)
            {
                gfx.Dispose();
            }
        }
        /// <summary>
        /// Sets wing bubbles 1 to 3. A bubble below the best wing count is lit. The bubble equal to
        /// it is lit only while pollen is not full. Example: 2 wings with pollen below the maximum
        /// lights 1 and 2. The same wings with full pollen lights only 1, and bubble 4 is lit
        /// instead by setHelysBonusToScoreView.
        /// </summary>
        private void setHelysToScoreView(LevelSaveData lsd, AnimBackground bg)
        {
            if (bg != null)
            {
                for (int i = 1; i < 4; i++)
                {
                    List<GFXValue> lgfx = new List<GFXValue>();
                    lgfx.Add(new GFXValue(i));
                    
                    bool t = false;
                    if ( lsd.m_maxWingCollected > i)
                    {
                        t = true;
                    }

                    if (lsd.m_maxWingCollected == i)
                    {
                        int maxPollen = 200;
                        if (LevelLoader.GameSaveData.isChallenge(lsd.m_levelID))
                            maxPollen = 200;
                        else if (lsd.m_levelID % 10 == 9)
                            maxPollen = 150;
                        else
                            maxPollen = 300;
                        t = lsd.m_maxPollenCollected != maxPollen;
                    }

                    lgfx.Add(new GFXValue(t));
                    bg.m_apm.Invoke("_root.setBulle", lgfx);
                    foreach (GFXValue gfx in lgfx)
                    {
                        gfx.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Writes the best score as text straight into the panel's text field variable. The using
        /// block disposes the value after the set.
        /// </summary>
        private static void setBestToScoreView(LevelSaveData lsd, AnimBackground bg)
        {
            string t = lsd.m_bestScore.ToString();
            using (GFXValue s = new GFXValue(t))
            {
                bg.m_apm.SetVariable("_level0.scorePanel.TextCartouche.totalNb.text", s);
            }
        }
        /// <summary>
        /// Sends the collected pollen count along with a flag saying whether it reached the level's
        /// maximum.
        /// </summary>
        private void setPollenToScoreView(LevelSaveData lsd, AnimBackground bg)
        {
            List<GFXValue> lgfx = new List<GFXValue>();
            lgfx.Add(new GFXValue(lsd.m_maxPollenCollected));
            bool t = hasAllPollen(lsd);
            lgfx.Add(new GFXValue(t));
            bg.m_apm.Invoke("_root.setPollen", lgfx);
            foreach (GFXValue gfx in lgfx)
            {
                gfx.Dispose();
            }
        }

        /// <summary>
        /// Gives the pollen maximum as 300 by default, 200 for challenges and 150 for ids ending in
        /// 9. The last-digit test runs after the challenge test and overrides it, so a challenge id
        /// ending in 9 gets 150.
        /// </summary>
        private bool hasAllPollen(LevelSaveData lsd)
        {
            int maxPollen = 300;
            if(LevelLoader.GameSaveData.isChallenge(lsd.m_levelID))
            {
                maxPollen = 200;
            }
            if( lsd.m_levelID % 10 == 9)
            {
                maxPollen = 150;
            }
            return lsd.m_maxPollenCollected == maxPollen;
        }

        /// <summary>
        /// This compares against the per-level maximum given by hasAllPollen.
        /// </summary>
        private bool getBulleActive(LevelSaveData lsd, int index)
        {
            if (lsd.m_maxWingCollected == index)
            {
                return !hasAllPollen(lsd);
            }

            return (lsd.m_maxWingCollected >= index);
        }

        #endregion

        #region Ball Update

        /// <summary>
        /// Hides the score panel before the base contact handling runs. Each arrival at a node
        /// therefore starts with the panel hidden, and setDatasText shows it again for the new
        /// target.
        /// </summary>
        public override void OnCollide(GameObject g)
        {
            AnimBackground ab = LevelLoader.getBgByName("rappelScore") as AnimBackground;
            if (ab != null)
            {
                ab.m_visible = false;
            }
            base.OnCollide(g);
        }

        /// <summary>
        /// Runs every update while the player touches this node. It snaps the player to the node's
        /// centre and lifts blind vision. Then, unless the node is frozen or needs the menu state
        /// the player lacks, it parks the player hidden in the menu state and handles input.
        /// </summary>
        public override void collidUpdate()
        {
            Player p = LevelLoader.getPlayer();
            p.setCenterPosition(this.GetCenterPosition());

            if (LevelLoader.GameContext.vision == Vision_Layer.BLIND)
            {
                LevelLoader.switchVision();
            }

            if (!Activated)
            {
                LeaveContact(LevelLoader.getPlayer());
                return;
            }

            if (FreezeControl > 0)
                return;


            if (po.mustBeOnMenu && p.po.m_State != PlayerStates.IN_MENU)
            {
                return;
            }

            if (p != null)
            {
                p.m_visible = false;
                p.setState(PlayerStates.IN_MENU);
                m_Selected = true;
                if (m_state == ToMapButtonState.NORMAL)
                {
                    int i;
                    if (p.JumpPressed())
                    {
                        playSound("interface", "Click");
                       

                        // An "exit" link makes jump leave the map instead of starting a level. The
                        // 1000 freeze keeps this node from taking input again straight away.
                        if (buttonMapContainsName("exit"))
                        {
                            FreezeControl = 1000;
                            getoutOfTree(this);
                            return;
                        }

                        i = 0;
                        int.TryParse(po.Tag, out i);
                        // Tag 1 launches level 80, and any other tag launches its own number.
                        // Example: tag "23" gives EndCurrentLevel(23, false).
                        if (i == 1)
                        {
                            i = 80;
                        }
                        p.m_visible = true;

                        // The current level time is reset to -1 before EndCurrentLevel runs.
                        LevelLoader.GameContext.CurrentLevelContext.m_currentLevelTime = -1;
                        ScriptManager.EndCurrentLevel(i, false);

                    }
                    // The stick must be pushed past length 0.78 before a neighbour is searched, so
                    // small drift does not move the cursor.
                    if (p.move().Length() > 0.78f)
                    {
                        ToMapButton b = getBestMatch(p.move());
                        if (b is LevelSelecButton)
                        {
                            if (b == this)
                            {
                                return;
                            }
                            // This check reads this node's own tag, not the target's.
                            i = 0;
                            int.TryParse(po.Tag, out i);
                            if (!LevelLoader.GameSaveData.isLevelUnlock(i))
                            {
                                return;
                            }
                        }

                        
                       

                        if (b != null)
                        {
                            // Hands the player over: leaves contact here, moves to b and triggers
                            // b's collision. Freezing b for 200 stops the same push from moving
                            // straight on again. The preview sprite and panel are then refreshed
                            // for b's tag.
                            LeaveContact(p);
                            p.setCenterPosition(b.GetCenterPosition());
                            b.OnCollide(p);
                            b.FreezeControl = 200;

                            setSpriteToViewer("lvl" + b.po.Tag + ".png");
                            setDatasText(b.po.Tag);
                            playSound("interface", "Move_bis");
                        }
                    }
                    if (p.ShortSingPressed() && po.canGetOutOfMenu)
                    {
                        playSound("interface", "Click");

                        // The base tree is found by name. The player is moved there only when it
                        // is a different LevelSelecButton, and the exit always starts from the
                        // base tree with a 500 freeze.
                        ToMapButton baseTree = LevelLoader.GetObjInDictionnary(getBaseListName()) as ToMapButton;
                        if (baseTree is LevelSelecButton && baseTree != this)
                        {
                            p.setCenterPosition(baseTree.GetCenterPosition());
                            LeaveContact(p);
                            baseTree.OnCollide(p);

                        }
                        baseTree.FreezeControl = 500;
                        getoutOfTree(baseTree);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the last character of the node name with "0": "b3" becomes "b0" and "b12"
        /// becomes "b10". An empty name makes Substring(0, -1) throw.
        /// </summary>
        private string getBaseListName()
        {
            string basename = po.name.Substring(0, po.name.Length - 1);
            return basename + "0";
        }
        private GameObject getBaseTreeObj()
        {
            return LevelLoader.getObjectByName(getBaseListName());
        }
        /// <summary>
        /// Launches the player off the map along b's "exit" direction, and does nothing if that
        /// direction is shorter than 0.78. It restores normal physics: dynamic body, no friction,
        /// zeroed speed and this node's force cancelled. It then pushes with dir scaled by 200 and
        /// Y negated, so dir (0,1) becomes force (0,-200), and returns the player to walking,
        /// visible and vulnerable.
        /// </summary>
        public void getoutOfTree(ToMapButton b)
        {
            Player p = LevelLoader.getPlayer();
            Vector2 dir = b.getOutDirection("exit");
            if (dir.Length() > 0.78)
            {
                b.LeaveContact(p);
                b.onLeaveGround();
                p.m_IsColliding = 0;
                p.m_onGround = false;
                p.m_body._fixtureList._friction = 0f;
                p.po.m_canMove = true;
                p.m_body._type = Box2D.net.BodyType.Dynamic;
                p.speed = Vector2.Zero;
                p.applyForce(-m_body._force);
                p.applyForce(dir * 200f * new Vector2(1f, -1f));
                p.m_visible = true;
                p.po.m_State = PlayerStates.WALK;
                p.FreezeControl = 500f;
                p.m_vulnerable = true;
                p.m_myMachine.checkpointOutAnim(dir);
                AudioEngine.PlayFx("Flyn_normal", "Flyn_courant_out", false);
            }
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws the base tree's eye centred on the base tree, with the pupil drawn on top. The
        /// pupil follows the player's stick input.
        /// </summary>
        private void DrawEye(RenderManager rm)
        {
            LevelSelecButton basetree = getBaseTreeObj() as LevelSelecButton;

            if (basetree == null)
                return;

            Vector2 size = new Vector2(basetree.GetPrimitive().Width, basetree.GetPrimitive().Height);
            rm.TexQuadRenderer.m_RotateCenter = size / 2;

            Texture2D eyeTexture = m_oeil;

            rm.SetDeviceTexture(eyeTexture);

            // This rectangle is computed but not used.
            Rectangle rect = PhysicEngine.getAABBRect(new Rectangle(0, 0, basetree.m_oeil.Width, basetree.m_oeil.Height), angle);

            rm.TexQuadRenderer.Width = basetree.m_oeil.Width + 1;
            rm.TexQuadRenderer.Height = basetree.m_oeil.Height +1;
            rm.TexQuadRenderer.m_color = po.teinte;

            Vector2 position = basetree.GetCenterPosition() - new Vector2(basetree.m_oeil.Width / 2, basetree.m_oeil.Height / 2);


            rm.TexQuadRenderer.Position = new Vector3(position.X, position.Y, 0);
            rm.DrawQuad(rm.ShowCollisions);

            rm.SetDeviceTexture(basetree.m_pupille);
            rm.TexQuadRenderer.Width = basetree.m_pupille.Width;
            rm.TexQuadRenderer.Height = basetree.m_pupille.Height;
            rm.TexQuadRenderer.m_color = basetree.po.teinte;

            Rectangle rect2 = PhysicEngine.getAABBRect(new Rectangle(0, 0, basetree.m_pupille.Width, basetree.m_pupille.Height), angle);

            // The pupil starts 5/16 of its width left of centre and half its height above it.
            position = basetree.GetCenterPosition() - new Vector2(5 * m_pupille.Width / 16, basetree.m_pupille.Height / 2);

            // Offsets the pupil by the stick vector, scaled by a quarter of the rotated pupil
            // bounds, with Y negated. Example: stick (1,0) with bounds 32 wide moves it 8 pixels
            // right.
            position += getPupilPosition(basetree) * new Vector2(rect2.Width / 4, -rect2.Height / 4);

            rm.TexQuadRenderer.Position = new Vector3(position.X, position.Y, 0);
            rm.DrawQuad(rm.ShowCollisions);
        }
        private Vector2 getPupilPosition(LevelSelecButton basetree)
        {
            return LevelLoader.getPlayer().move();
        }
        /// <summary>
        /// Draws the selection cursor centred on this node. It resets rotation to 0, scale to 1 and
        /// colour to white, because the quad renderer keeps whatever earlier draws left in it.
        /// </summary>
        private void drawCursor(RenderManager rm)
        {
            Texture2D cur = m_textureManager.Load("bouton_selection_lvl.png");
            rm.SetDeviceTexture(cur);

            rm.TexQuadRenderer.Width = cur.Width;
            rm.TexQuadRenderer.Height = cur.Height;
            Vector2 v = new Vector2( 1f);
            rm.TexQuadRenderer.rotation = 0f;
            rm.TexQuadRenderer.worldScaleVector = v;
            rm.TexQuadRenderer.m_color = Color.White;

            Rectangle rect = PhysicEngine.getAABBRect(new Rectangle(0, 0, cur.Width, cur.Height), angle);

            Vector2 position = GetCenterPosition() - new Vector2(cur.Width / 2, cur.Height / 2);

            rm.TexQuadRenderer.Position = new Vector3(position.X, position.Y, 0);
            rm.DrawQuad(rm.ShowCollisions);
        }
        
        /// <summary>
        /// Only unlocked levels draw the base sprite, and each one also flags its
        /// "&lt;name&gt;cache" object as colliding. The cursor is drawn on whichever node the
        /// player touches, locked or not, and that node marks its base tree as selected.
        /// </summary>
        public override void Draw(RenderManager rm)
        {
            if (!Activated)
            {

                return;
            }

            int i = 0;
            int.TryParse(po.Tag, out i);

            rm.ShaderManager.SwitchShader("sprite", "normal");
            if (LevelLoader.GameSaveData.isLevelUnlock(i))
            {
                po.teinte = Color.White;
                base.Draw(rm);
                gameCacheObjet cache = LevelLoader.getObjectByName(po.name + "cache") as gameCacheObjet;
                if ( cache!=null)
                {
                    cache.colliding = true;
                }

            }
            
            bool ismenu = false;
            // Only node "b0", while the player is in the menu state, draws the eye and flags the
            // shared "levelSelectCache" object.
            if (po.name.CompareTo("b0") == 0)
            {
                ismenu = (LevelLoader.getPlayer().po.m_State == PlayerStates.IN_MENU);
            }

            if (colliding)
            {
                drawCursor(rm);

                LevelSelecButton lsb = getBaseTreeObj() as LevelSelecButton;
                if (lsb!=null)
                {
                    lsb.m_Selected = true;
                }
            }
            
            if (ismenu)
            {
                DrawEye(rm);
                gameCacheObjet c = LevelLoader.getObjectByName("levelSelectCache") as gameCacheObjet;
                if (c != null)
                {
                    c.colliding = true;
                }

            }
        }
        #endregion
        /// <summary>
        /// A challenge level whose character is not yet saved shows the challenge badge. Every
        /// other case, including a non-numeric tag, uses the base texture.
        /// </summary>
        public override Microsoft.Xna.Framework.Graphics.Texture2D getDrawingTexture()
        {
            int i = 0;
            if (int.TryParse(po.Tag, out i))
            {
                if (LevelLoader.GameSaveData.isChallenge(i))
                {
                    if (!LevelLoader.GameSaveData.isPNJSaved(LevelLoader.GameSaveData.getPnjName(i)))
                    {
                        return m_textureManager.Load("pastille_challenge.png");
                    }
                }
            }
            return base.getDrawingTexture();
        }
    }
}
