/*
 * A menu node built on ToMapButton that reuses CheckPoint's eye drawing and lets the stick choose
 * among the linked buttons in nextButtonMap. Each entry is named as an object name, optionally
 * followed by a space and a level index. update hides every linked object each frame. collidUpdate
 * then pins the player and re-shows the object whose direction matches the stick, or gives it a
 * lock sprite if its level is locked. A jump starts that level or, on the "exitWt" button, ejects
 * the player. getoutOfTree performs the ejection, which the sing input can also trigger.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Box2D.net;
using System.Linq;
using DrateLin.Engine.Shader;
using System.ComponentModel.Design;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor;
using Players = DrateLin.Actor.Players;

namespace DrateLin.Engine.UI
{
    class WorldSelector : ToMapButton
    {

        public Texture2D m_offBaseSprite;
        public Texture2D m_onBaseSprite;
        public List<Texture2D> m_offTextureList;
        public List<Texture2D> m_onTextureList;
        public Boolean needSound;
        public Texture2D m_oeil;
        public Texture2D m_pupille;
        public bool m_onCollid;
        public float freezeTime = 0;
        public WorldSelector(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            needSound = true;
            po.m_oWeight = 3;
            po.m_canMove = false;
            m_onCollid = false;
            m_onTextureList = new List<Texture2D>();
            m_offTextureList = new List<Texture2D>();
        }

        public override void intialise()
        {
            base.intialise();
            applyTransition = false;
            cSolver.m_Restitution = COLLID_WITH.NONE;
            setCenterPosition(new Vector2(po.getAABB().X + po.getAABB().Width / 2,
                                            po.getAABB().Y - po.getAABB().Height / 2));
            angle = -po.rotation;
        }
        /// <summary>
        /// The stick value from the previous collidUpdate. The move sounds play only when the stick
        /// newly enters a button's direction cone.
        /// </summary>
        public Vector2 m_lastDirectionStick = Vector2.Zero;
        /// <summary>
        /// Hides every linked object by name before base.update, so only what collidUpdate re-shows
        /// stays visible.
        /// </summary>
        public override void update(GameTime dt)
        {
            gameCacheObjet Hgo;
            foreach (NextButton button in ((EditorButton)po).nextButtonMap)
            {
                Hgo = PhysicEngine.getInGameObjByName(button.m_Button.Split(' ')[0]) as gameCacheObjet;
                if (Hgo != null)
                {
                    Hgo.m_visible = false;
                }
            }
            base.update(dt);
        }
        public override Rectangle GetPrimitive()
        {
            int marge = 20;
            Rectangle rect = new Rectangle((int)gameposition.X + marge,
                (int)gameposition.Y + marge,
                po.primitive.Width - marge * 2,
                po.primitive.Height - marge * 2);
            return rect;
        }
       
        /// <summary>
        /// Hides the touching object and sets a FreezeControl delay of 200, during which
        /// collidUpdate returns at once.
        /// </summary>
        public override void OnCollide(GameObject g)
        {
            base.OnCollide(g);
            g.m_visible = false;
            FreezeControl = 200;
        }

        public override void collidUpdate()
        {
            if (FreezeControl > 0)
            {
                return;
            }
            Players.Player p = LevelLoader.getPlayer();
            if (p == null)
            {
                return;
            }
            // Pins the player to the centre in a selection state each time this runs.
            p.setCenterPosition(GetCenterPosition());
            p.po.m_State = PlayerStates.IN_SELECT_ROOT;
            Vector2 direction = Vector2.Normalize(p.move());
            NextButton button;
            int indiceLvl;
            string[] s;
            Boolean lockWorld;
            List<GameObject> lg;
            gameCacheObjet gc;
            foreach (NextButton tmp in ((EditorButton)po).nextButtonMap)
            {
                button = tmp;
                indiceLvl = 0;

                // "world2 3" gives the object name "world2" and the level index 3. If the index is
                // missing or not a number, it stays 0.
                s = button.m_Button.Split(' ');
                if (s.Count() > 1)
                    Int32.TryParse(s[1], out indiceLvl);

                lockWorld = !LevelLoader.GameSaveData.isLevelUnlock(indiceLvl);

                lg = LevelLoader.getObjectsByName(button.m_Button.Split(' ')[0]);
                foreach (GameObject go in lg)
                {
                    gc = go as gameCacheObjet;
                    if (gc != null)
                    {
                        // 0.95 is a cosine, so the stick must lie within about 18 degrees of the
                        // button direction.
                        if (Vector2.Dot(button.direction, direction) > 0.95)
                        {
                            if (Vector2.Dot(button.direction, m_lastDirectionStick) < 0.95)
                            {
                                AudioEngine.PlayFx("interface", "move");
                                playSound("interface","Move_bis");
                                m_lastDirectionStick = p.move();
                            }
                            // A locked level gets the lock texture instead of being made visible
                            // and colliding.
                            if (lockWorld)
                            {
                                ((ToMapEditor.Selectable.DrawableSelectable)gc.po).sprite =  LevelLoader.Game.TextureManager.Load("lockworld.png");
                            }
                            else
                            {
                                gc.colliding = true;
                                gc.m_visible = true;
                            }
                        }
                        else
                            gc.m_visible = false;
                    }
                }
            }

            // The target is looked up again by name with getInGameObjByName, and the same 0.95
            // cone decides which button the jump applies to.
            if (p.JumpPressed())
            {
                foreach (NextButton tmp in ((EditorButton)po).nextButtonMap)
                {
                    button = tmp;
                    gc = this.PhysicEngine.getInGameObjByName(button.m_Button.Split(' ')[0]) as gameCacheObjet;
                    if (gc != null)
                    {
                        if (Vector2.Dot(button.direction, direction) > 0.95)
                        {
                            // The button named "exitWt" ejects the player and ends this update
                            // immediately.
                            if (((Selectable)gc.po).name.CompareTo("exitWt") == 0)
                            {
                                getoutOfTree(this);
                                return;
                            }
                            indiceLvl = 0;

                            s = button.m_Button.Split(' ');
                            if (s.Count() > 1)
                                Int32.TryParse(s[1], out indiceLvl);

                            // Before ending the level with the parsed index, the player is made
                            // visible again and the level time is set to -1.
                            if (LevelLoader.GameSaveData.isLevelUnlock(indiceLvl))
                            {
                                p.m_visible = true;
                                LevelLoader.GameContext.CurrentLevelContext.m_currentLevelTime = -1;
                                ScriptManager.EndCurrentLevel( indiceLvl);
                            }
                        }
                    }
                }
            }

            // Sing ejects the player only when the editor button allows leaving the menu. The 500
            // FreezeControl delay then blocks input here.
            if (p.ShortSingPressed() && ((EditorButton)po).canGetOutOfMenu == true)
            {
                FreezeControl =500;
                getoutOfTree(this);
            }

            m_lastDirectionStick = p.move();
            return;

        }

        /// <summary>
        /// Does nothing unless the "exitWt" out direction is longer than 0.78. Otherwise it
        /// detaches the player, makes its body dynamic with zero friction and speed, and cancels
        /// this button's body force. It then pushes the player 700 along the exit with Y flipped,
        /// so (0,1) becomes the force (0,-700). Finally it sets OUT_CHECKPOINT, freezes input for
        /// 500, and starts the out animation and sound.
        /// </summary>
        public void getoutOfTree(ToMapButton b)
        {
            Players.Player p = LevelLoader.getPlayer();
            Vector2 outDirection = b.getOutDirection("exitWt");
            if (outDirection.Length() > 0.78)
            {
                
                b.LeaveContact(p);
                b.onLeaveGround();
                p.m_IsColliding = 0;
                p.m_onGround = false;
                p.m_body._fixtureList._friction = 0;
                p.po.m_canMove = true;
                p.m_body._type = BodyType.Dynamic;
                p.speed = Vector2.Zero;
                p.applyForce(-m_body._force);
                p.applyForce(outDirection * 700 * new Vector2(1,-1));
                p.m_visible = true;
                p.po.m_State = PlayerStates.OUT_CHECKPOINT;
                p.FreezeControl = 500;
                p.m_vulnerable = true;
                p.m_myMachine.checkpointOutAnim(outDirection);
                AudioEngine.PlayFx("Flyn_normal", "Flyn_courant_out");
            }
        }
        public override void LeaveContact(GameObject g)
        {
            base.LeaveContact(g);
        }

        #region Drawing Method


        public override void Draw(RenderManager rm)
        {
            TexQuadRenderer TexQuadRenderer = rm.TexQuadRenderer;

            rm.ShaderManager.applyTransition = false;
            rm.ShaderManager.setCurrentShaderParams();

            // The choice is the reverse of CheckPoint: the off sprite shows while the player is
            // inside.
            if (colliding == true)
            {
                po.sprite = po.sprite_subtile = m_offBaseSprite;
            }
            else
            {
                po.sprite = po.sprite_subtile = m_onBaseSprite;
            }
            base.Draw(rm);
            TexQuadRenderer.rotation = 0;
            if (colliding == true)
            {
                Vector2 center;
                center = new Vector2(GetPrimitive().Width, GetPrimitive().Height);
                TexQuadRenderer.m_RotateCenter = center / 2;

                // A fixed shift applied to both the eye and the pupil. Unlike CheckPoint, no exit
                // arrows are drawn.
                Vector2 offsetPos = new Vector2(-3, -1); 

                Texture2D tex;
                {
                    tex = m_oeil;
                    rm.SetDeviceTexture(tex);

                    Rectangle finalRect =
                            PhysicEngine.getAABBRect(new Rectangle(0, 0, m_oeil.Width, m_oeil.Height), angle);

                    TexQuadRenderer.Width = m_oeil.Width + 1;
                    TexQuadRenderer.Height = m_oeil.Height + 1;

                    TexQuadRenderer.m_color = ((ToMapEditor.Selectable.DrawableSelectable)po).teinte;

                    Vector2 position2 = offsetPos +  GetCenterPosition() - new Vector2(m_oeil.Width / 2, m_oeil.Height / 2);
                    TexQuadRenderer.Position = new Vector3(position2.X, position2.Y, 0);

                    rm.DrawQuad(rm.ShowCollisions);
                }

                {
                    rm.SetDeviceTexture(m_pupille);

                    TexQuadRenderer.Width = m_pupille.Width;
                    TexQuadRenderer.Height = m_pupille.Height;

                    TexQuadRenderer.m_color = ((ToMapEditor.Selectable.DrawableSelectable)po).teinte;
                    Rectangle finalRect = PhysicEngine.getAABBRect(new Rectangle(0, 0, m_pupille.Width, m_pupille.Height), angle);

                    Vector2 position2 = offsetPos + GetCenterPosition() - new Vector2(5 * m_pupille.Width / 16, m_pupille.Height / 2);
                    // The pupil follows the stick by a quarter of its rotated bounds, with Y
                    // negated, as in CheckPoint.
                    position2 += LevelLoader.getPlayer().move() * new Vector2(finalRect.Width / 4, -finalRect.Height / 4);
                    TexQuadRenderer.Position = new Vector3(position2.X, position2.Y, 0);
                    rm.DrawQuad(rm.ShowCollisions);
                }
            }

            rm.ShaderManager.applyTransition = true;

        }



        /// <summary>
        /// Uses the same mapping as CheckPoint.getoutAngle: (0,1) gives about 0 and (1,0) gives
        /// -1.57.
        /// </summary>
        public float getoutAngle(Vector2 Stick)
        {
            float rotation = 0;

            if (Stick.Y > 0)
            {
                rotation = (float)Math.Acos(Stick.X);
            }
            else
            {
                rotation = -(float)Math.Acos(Stick.X);
            }

            return rotation - 1.57f;
        }
        #endregion        


    }
}
