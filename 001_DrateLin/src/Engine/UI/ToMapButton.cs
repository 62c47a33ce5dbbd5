using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Box2D.net;

using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;

using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Engine.Shader;

namespace DrateLin.Engine.UI
{
    /// <summary>
    /// Button sur la world map
    /// </summary>
    class ToMapButton : GameObject
    {
        //l'etat du bouton
        public ToMapButtonState m_state;

        //si le bouton est selectionner
        public bool m_Selected;

        //si il rentre en collision pour tout son temps
        public bool colliding;

        //temps restant avant la prochaine mise a jour de collision
        public float m_noUpdate;

        /// <summary>
        /// Buttons never move and start locked; update unlocks them once CheckUnlock passes.
        /// </summary>
        public ToMapButton(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            po.m_canMove = false;

            m_state = ToMapButtonState.LOCKED;

            m_Selected = false;

            colliding = false;
        }


        public override void intialise()
        {
            base.intialise();
            // The contact solver is attached as the body's user data so collisions with this body
            // reach this button.
            m_body._userData = new buttonContactSolver(this, LevelLoader.GameContext);
            // Integer halving on the box; a box at X 10, width 5 centres at 12, not 12.5.
            setCenterPosition(new Vector2(this.po.GetBox().X + this.po.GetBox().Width / 2, this.po.GetBox().Y + this.po.GetBox().Height / 2));
        }

        public override void intialise(bool asCircle = false, float boxRatio = 1f)
        {
            base.intialise(asCircle, boxRatio);
            m_body._userData = new buttonContactSolver(this, LevelLoader.GameContext);
            setCenterPosition(new Vector2(this.po.GetBox().X + this.po.GetBox().Width / 2, this.po.GetBox().Y + this.po.GetBox().Height / 2));
        }

        public override void update(GameTime dt)
        {
            // Counts down in milliseconds; collidUpdate only runs once it drops below zero.
            m_noUpdate -= dt.ElapsedGameTime.Milliseconds;
            //si le button est pas debloquer
            if (m_state == ToMapButtonState.LOCKED)
            {
                //on verifie si il peut etre debloquer
                if (CheckUnlock())
                {
                    m_state = ToMapButtonState.NORMAL;
                }
            }

            base.update(dt);

            if (colliding && m_noUpdate < 0)
            {
                collidUpdate();
            }
        }

        /// <summary>
        /// Base buttons unlock on their first update; subclasses override this to gate levels.
        /// </summary>
        public virtual bool CheckUnlock()
        {
            return true;
        }

        public override void OnCollide(GameObject g)
        {
            // While FreezeControl is positive, contacts are ignored, which stops a button from
            // recapturing the player straight after a move or exit.
            if (FreezeControl < 0)
            {
                // Speed is zeroed both before and after the base call so any velocity the base
                // applies is cancelled.
                g.speed = Vector2.Zero;
                g.po.m_canMove = false;
                g.killAllStateParticles();
                colliding = true;
                base.OnCollide(g);
                g.speed = Vector2.Zero;
            }            
        }

        public virtual void collidUpdate()
        {
            Player p = LevelLoader.getPlayer();
            if (FreezeControl > 0)
            {
            }
            else
            {
                #region bouton editor
                // Buttons marked mustBeOnMenu only respond once the player is already in menu
                // state.
                if (((EditorButton)po).mustBeOnMenu && p.po.m_State != PlayerStates.MENU)
                    return;

                p.m_visible = false;
                p.setState(PlayerStates.MENU);

                this.m_Selected = true;

                //si on a un niveau associé
                if (p.JumpPressed())
                {
                    // A missing or non-numeric tag leaves i at 0, so jump then ends the level with
                    // id 0.
                    int i = 0;
                    int.TryParse(po.Tag, out i);
                    p.m_visible = true;
                    // Setting the level time to -1 before EndCurrentLevel marks the level as left
                    // from the map rather than timed.
                    LevelLoader.GameContext.CurrentLevelContext.m_currentLevelTime = -1;
                    ScriptManager.EndCurrentLevel(i, false);
                }
                ////
                //// on teste si le bouton va se deplacer dans une direction
                //// permet de passer des niveaux a d'autres
                ////
                if (p.move() != Vector2.Zero)
                {
                    foreach (NextButton nbc in ((EditorButton)po).nextButtonMap)
                    {
                        // A dot above 0.7 accepts stick directions within about 45 degrees of the
                        // link, assuming both vectors are near unit length.
                        if (Vector2.Dot(nbc.direction, p.move()) > 0.7f)
                        {
                            // The cast throws if the named object exists but is not a ToMapButton;
                            // a missing name just skips the move.
                            ToMapButton a = (ToMapButton)PhysicEngine.getInGameObjByName((nbc).m_Button);

                            if (a != null)
                            {
                                // The player is released from this button before being placed on
                                // the next, which then locks it for 200 ms so the same input does
                                // not chain through several buttons.
                                LeaveContact(p);
                                p.setCenterPosition(a.GetCenterPosition());
                                a.OnCollide(p);
                                a.FreezeControl = 200;
                            }
                        }
                    }
                }
                ////
                //// on teste si on peut sortir du menu
                ////
                if (p.SpecialJumpPressed() && ((EditorButton)po).canGetOutOfMenu)
                {
                    p.setState(PlayerStates.WORLD_MAP);
                    p.po.m_canMove = true;
                    p.m_visible = true;
                    // A 3000 ms freeze lets the player walk off without being captured again at
                    // once.
                    FreezeControl = 3000;
                }
                #endregion
            }
        }

        public override void LeaveContact(GameObject g)
        {
            base.LeaveContact(g);
            colliding = false;
            g.po.m_canMove = true;
            // An invisible player leaving is switched to kinematic so physics no longer pushes it
            // while it is hidden.
            if (g.m_visible == false)
                g.m_body._type = BodyType.Kinematic;
        }

        public virtual Texture2D getDrawingTexture()
        {
            Texture2D t = po.sprite;

            // Locked buttons always use the plain sprite; the selected sprite is shown only when
            // unlocked.
            if (this.m_state == ToMapButtonState.NORMAL)
            {
                if (this.m_Selected == true)
                {
                    t = po.sprite_subtile;
                }
                else
                {
                    t = po.sprite;
                }
            }
            return t;
        }

        public override void Draw(RenderManager rm)
        {
            //On recupere una reference du textureQuadrenderr
            TexQuadRenderer t = rm.TexQuadRenderer;
            if(!m_visible)
                return;
            //Si le bouton ne doit pas s'afficher sur le game mais seulement le menu
            //on verifie si le personnage est dans le menu
            if (((EditorButton)po).mustBeOnMenu && LevelLoader.getPlayer().po.m_State != PlayerStates.MENU)
                return;
            //on recupere la nouvelle texture
            Texture2D tex = getDrawingTexture();
            //on la passe en tmporaire
            rm.SetDeviceTexture(tex);
            //on bind les valeurs au primitives
            t.Width = po.primitive.Width;
            t.Height = po.primitive.Height;
            //si on doit flipper la texture, c'est un peu brutal
            Vector2 flip = new Vector2(1);
            // m_State is compared against PlayerStates, so Z_INVERT flips the button vertically as
            // it would a player.
            if (po.m_direction == Direction.LEFT && !m_noFlip)
                flip.X = -1f;
            if (this.po.m_State == PlayerStates.Z_INVERT)
                flip.Y = -1;
            t.worldScaleVector = flip;
            //on rotate?
            t.rotation = angle;
            //on met la teinte sur le bouton
            t.m_color = po.teinte;
            //position
            t.Position = new Vector3(this.gameposition.X, this.gameposition.Y, 0);
            //on bind les modifs et on dessine
            rm.DrawQuad(rm.ShowCollisions);
            //repasse une deuxieme fois pour dessiner la primitive de collision
            if (rm.ShowCollisions)
            {
                //on charge la primitsque dde collision
                tex = po.m_primitiveTexture;
                //on bind la texture
                rm.SetDeviceTexture(tex);
                //on bind les nouvelle informations
                t.Width = GetPrimitive().Width;
                t.Height = GetPrimitive().Height;
                // The collision overlay is drawn at the primitive's own position, not the game
                // position used for the sprite.
                t.Position = new Vector3(GetPrimitive().X, GetPrimitive().Y,0);
                rm.DrawQuad(false);
            }
            // Selection is cleared every draw and set again by collidUpdate, so it lasts only
            // while the player remains on the button.
            m_Selected = false;
        }

        public Vector2 getOutDirection(string name)
        {
            EditorButton bme = po as EditorButton;
            if (bme == null) //shouldn't happend neither
                return Vector2.Zero;
            else
            {
                foreach (NextButton nb in bme.nextButtonMap)
                {
                    // Names match by ordinal-style CompareTo; the first link with that name wins,
                    // and no match gives a zero direction.
                    if (nb.m_Button.CompareTo(name) == 0)
                        return nb.direction;
                }
                return Vector2.Zero;
            }
        }
    }
}
