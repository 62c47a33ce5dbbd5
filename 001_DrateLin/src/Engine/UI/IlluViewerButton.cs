/*
 * A menu button for browsing illustrations. While the player is parked on it, left and right cycle
 * through the added illustrations. Jump either leaves (when pushing toward the exit direction),
 * toggles full screen for an unlocked illustration, or spends four collected wings of the current
 * world to unlock a locked one. setSpriteToViewer copies the current illustration into the
 * "IlluViewer" background, darkening it and playing a lock particle while it is locked. quitButton
 * restores the player's physics and pushes it out along the exit direction. The index
 * m_currentIlluId selects entries by position in m_IlluSprite's enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Gameobject;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;
using DrateLin.Engine.ToMapParticule;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using DrateLin.Engine.Background;


namespace DrateLin.Engine.UI
{
    class IlluViewerButton : ToMapButton
    {
        /// <summary>
        /// Keys are the bonus names passed to isBonusUnlock and UnlockBonus. Keys and values are
        /// both read by position through ElementAt with m_currentIlluId.
        /// </summary>
        public Dictionary<string, Texture2D> m_IlluSprite = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Left and right steps keep this in the range 0 to Count-1. Those steps divide by Count,
        /// so at least one illustration must be added first.
        /// </summary>
        private int m_currentIlluId = 0;
        private GameSaveData m_saveData;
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
        /// <summary>
        /// The lock effect currently playing. Each setSpriteToViewer call kills it before possibly
        /// replacing it.
        /// </summary>
        private ParticleGameSystem m_lockParticle;
        public bool drawFullScreen = false;
        /// <summary>
        /// Set by UnlockIllu, so that the first input-processing collidUpdate after the freeze
        /// refreshes the viewer once.
        /// </summary>
        public bool m_isUnlocking = false;


        public IlluViewerButton(PhysicObject po, LevelContainer l, GameSaveData gsd)
            :base(po, l)
        {
            m_saveData = gsd;
        }

        public override void intialise()
        {
            base.intialise(true, 0.5f);
        
        }

        public void AddIllu(String name, Texture2D sprite)
        {
            m_IlluSprite.Add(name, sprite);
            // Only the first illustration added is shown at once; later ones appear through
            // navigation.
            if (m_IlluSprite.Count == 1)
            {
                setSpriteToViewer();
            }
        }

        private Vector2 getExitDirection()
        {
            // The first next-button named "exit" gives the direction. With none, Vector2.Zero
            // makes the dot-product tests fail, and quitButton does nothing because its length is
            // 0.
            foreach (NextButton but in po.nextButtonMap)
            {
                if (but.m_Button.CompareTo("exit") == 0)
                {
                    return but.direction;
                }
            }
            return Vector2.Zero;
        }

        public override void collidUpdate()
        {
            // Every update while colliding, the player is pinned to the button centre, hidden and
            // put in READING, even during the freeze below.
            Player p = LevelLoader.getPlayer();
            p.setCenterPosition(GetCenterPosition());
            p.m_visible = false;
            p.setState(PlayerStates.READING);

            m_Selected = true;
            // While FreezeControl is positive, input and the pending unlock refresh are skipped.
            if (FreezeControl > 0)
            {
                return;
            }

            if (m_isUnlocking)
            {
                m_isUnlocking = false;
                setSpriteToViewer();
            }
            
            if (p.JumpPressed())
            {
                // Jump counts as leaving when the move and exit directions agree: move (1,0)
                // against exit (1,0) gives 1, which passes the 0.9 threshold.
                if (Vector2.Dot(LevelLoader.getPlayer().move(), getExitDirection()) > 0.9)
                {
                    quitButton();
                }
                else if (m_saveData.isBonusUnlock(m_IlluSprite.Keys.ElementAt<String>(m_currentIlluId)))
                {
                    drawFullScreen = !drawFullScreen;
                }
                else if (m_saveData.collectedWings[LevelLoader.getWorldId()-1] > 3)
                {
                    UnlockIllu();
                    playSound("Interface", "Buy_item");

                    // Rewrites the wing counter text in the "helystxt" Flash background after
                    // spending. The GFXValue is disposed once it is set.
                    DrateLin.Engine.Background.AnimBackground apmBg = LevelLoader.getBgByName("helystxt") as DrateLin.Engine.Background.AnimBackground;
                    if (apmBg != null)
                    {
                        int res = LevelLoader.Game.GameSaveData.collectedWings[LevelLoader.getWorldId() - 1];
                        string tmp = "x " + res.ToString();
                       
                        using (ScaleformNet.GFXValue mGFXVal = new ScaleformNet.GFXValue(tmp))
                        {
                            apmBg.m_apm.SetVariable("_root.tuto.btnInstance.animText.text", mGFXVal);
                        }
                    }
                }
                else
                {
                    AudioEngine.PlayFx("Environnement", "Wrong", false);
                }
            }

            // This is separate from jump: just pushing toward the exit marks the "outIlluViewer"
            // cache object as colliding.
            if (Vector2.Dot(LevelLoader.getPlayer().move(), getExitDirection()) > 0.9)
            {
                gameCacheObjet g = LevelLoader.getObjectByName("outIlluViewer") as gameCacheObjet;
                if (g != null)
                {
                    g.colliding = true;
                }
            }
            if (p.RightJustPressed())
            {
                playSound("interface", "Move_bis");

                // Wraps forward: with 5 illustrations, index 4 becomes 0.
                m_currentIlluId = (m_currentIlluId + 1) % m_IlluSprite.Count();

                gameCacheObjet g = LevelLoader.getObjectByName("RightArrow") as gameCacheObjet;
                if (g != null)
                {
                    g.alpha = 1.0f;
                }

                // Landing on a locked illustration turns full screen off, so locked images are
                // never drawn full screen.
                if (!m_saveData.isBonusUnlock(m_IlluSprite.Keys.ElementAt<String>(m_currentIlluId)))
                {
                    drawFullScreen = false;
                }
                setSpriteToViewer();
            }
            if (p.LeftJustPressed())
            {
                playSound("interface", "Move_bis");

                // Adding Count keeps the value non-negative: with 5 illustrations, index 0 becomes
                // (0-1+5)%5 = 4.
                m_currentIlluId = (m_currentIlluId - 1 + m_IlluSprite.Count()) % m_IlluSprite.Count();

                gameCacheObjet g = LevelLoader.getObjectByName("LeftArrow") as gameCacheObjet;
                if (g != null) 
                {
                    g.alpha = 1.0f;
                }

                if (!m_saveData.isBonusUnlock(m_IlluSprite.Keys.ElementAt<String>(m_currentIlluId)))
                {
                    drawFullScreen = false;
                }
                setSpriteToViewer();
            }
            if (p.ShortSingPressed())
            {
                playSound("interface", "Click");

                // The button freeze is set before quitButton, so it applies even when there is no
                // usable exit direction and the player stays inside.
                FreezeControl = 500f;
                quitButton();
            }
        }

        private void UnlockIllu()
        {
            // Spends 4 wings of the current world, the same cost the >3 check required.
            m_saveData.collectedWings[LevelLoader.getWorldId() - 1] -= 4;
            m_saveData.UnlockBonus(m_IlluSprite.Keys.ElementAt<String>(m_currentIlluId));
            // The world tag position has its Y negated before being passed as the particle
            // position.
            ParticleManager.PlayParticle("unlock_picture", LevelLoader.getWorldTag("LockIlluParticle").getCenterPosition() * new Vector2(1, -1));
            m_isUnlocking = true;
            // One removal per wing spent, four in all.
            for (int i = 0; i < 4; ++i)
            {
                LevelLoader.removeConciergerieHelys();
            }
            // The freeze makes the next collidUpdate calls return early until it runs out; the
            // m_isUnlocking refresh happens after that.
            FreezeControl = 500f;
        }

        private void setSpriteToViewer()
        {
            GameBackground bg = LevelLoader.getBgByName("IlluViewer");
            // The previous lock effect is killed before anything else, so switching illustrations
            // never leaves an old lock particle behind.
            ParticleManager.instantKillSystem(m_lockParticle);
            if (bg != null)
            {
                // The tint is reset to white first, so an unlocked illustration shows undimmed; a
                // locked one gets the dark grey tint instead.
                bg.m_EditorBg.teinte = Color.White;
                int index = m_currentIlluId;
                if (!m_saveData.isBonusUnlock(m_IlluSprite.Keys.ElementAt<String>(m_currentIlluId)))
                {
                    String lockParticleName = findLiockParticleName();
                    bg.m_EditorBg.teinte = new Color(50, 50, 50, 255);
                    m_lockParticle = ParticleManager.PlayParticle(lockParticleName, LevelLoader.getWorldTag("LockIlluParticle").getCenterPosition() * new Vector2(1, -1));
                }
                else
                {
                    ParticleManager.instantKillSystem(m_lockParticle);
                }

                bg.m_EditorBg.sprite = m_IlluSprite.Values.ElementAt<Texture2D>(index);
            }
        }

        private String findLiockParticleName()
        {
            String res = "lock_illu_flyn";
            // Worlds 1 to 5 each pick their own base name; any other world id keeps the default
            // "lock_illu_flyn".
            switch (LevelLoader.getWorldId()-1)
            {
                case 0:
                    res = "lock_illu_flyn";
                    break;
                case 1:
                    res = "lock_illu_lyft";
                    break;
                case 2:
                    res = "lock_illu_ywok";
                    break;
                case 3:
                    res = "lock_illu_nyls";
                    break;
                case 4:
                    res = "lock_illu_dyer";
                    break;
            }
            // The "2" variant is used when the world has fewer than the 4 wings an unlock costs:
            // world 3 with 2 wings gives "lock_illu_ywok2".
            if (m_saveData.collectedWings[LevelLoader.getWorldId() - 1] < 4)
            {
                res += "2";
            }
            
            return res;
        }

        public void quitButton()
        {
            Player p = this.LevelLoader.getPlayer();
            Vector2 exitDirection = getExitDirection();
            // Nothing happens unless the exit direction is longer than 0.78; Vector2.Zero from a
            // missing exit button fails this test.
            if (exitDirection.Length() > 0.78)
            {
                drawFullScreen = false;
                LeaveContact(p);
                onLeaveGround();
                p.m_IsColliding = 0;
                p.m_onGround = false;
                // The player's contact state is undone: no friction, free movement, a dynamic body
                // and zero speed, ready for the launch force.
                p.m_body._fixtureList._friction = 0.0f;
                p.po.m_canMove = true;
                p.m_body._type = Box2D.net.BodyType.Dynamic;
                p.speed = Vector2.Zero;
                // The button's own accumulated force is cancelled on the player, then a push of
                // 700 along the exit is applied with Y flipped: exit (0,1) gives (0,-700).
                p.applyForce(-m_body._force);
                p.applyForce(exitDirection * 700 * new Vector2(1,-1));
                p.m_visible = true;
                p.po.m_State = PlayerStates.FALLING;
                // Both are frozen: the player for 400 and the button for 500.
                p.FreezeControl = 400f;
                FreezeControl = 500f;
                p.m_vulnerable = true;
                p.m_myMachine.checkpointOutAnim(exitDirection);
                AudioEngine.PlayFx("Flyn_normal", "Flyn_courant_out", false);
            }
        }
        public override void Draw(RenderManager rm)
        {
            // The full-screen illustration is drawn before the button itself.
            if (drawFullScreen)
            {
                rm.forceDrawFullScreen(m_IlluSprite.Values.ElementAt<Texture2D>(m_currentIlluId));
            }
            base.Draw(rm);

            // The eye is drawn only while something is colliding with the button.
            if (colliding) DrawEye(rm);
        }

        void DrawEye(RenderManager rm)
        {
            // The rotation centre is half of the primitive's width and height.
            var origin = new Vector2(GetPrimitive().Width, GetPrimitive().Height);
            rm.TexQuadRenderer.m_RotateCenter = origin / 2;
            Texture2D co = m_oeil;
            Texture2D co2 = m_pupille;
            rm.SetDeviceTexture(co);
            Rectangle recta = PhysicEngine.getAABBRect(new Rectangle(0, 0, m_oeil.Width, m_oeil.Height), angle);
            // The eye quad is drawn one pixel wider and taller than its texture.
            rm.TexQuadRenderer.Width = m_oeil.Width + 1;
            rm.TexQuadRenderer.Height = m_oeil.Height + 1;
            rm.TexQuadRenderer.m_color = this.po.teinte;
            Vector2 eyepos = GetCenterPosition() - new Vector2(m_oeil.Width / 2, m_oeil.Height / 2);
            rm.TexQuadRenderer.Position = new Vector3(eyepos.X, eyepos.Y, 0);
            rm.DrawQuad(rm.ShowCollisions);
            
            rm.SetDeviceTexture(co2);
            rm.TexQuadRenderer.Width = co2.Width;
            rm.TexQuadRenderer.Height = co2.Height;
            rm.TexQuadRenderer.m_color = this.po.teinte;
            Rectangle recta2 = PhysicEngine.getAABBRect(new Rectangle(0, 0, m_pupille.Width, m_pupille.Height), angle);
            // The pupil starts 5/16 of its width left of centre, then moves with the player's
            // input. The move is scaled by a quarter of the rotated bounds with Y negated: a 32x32
            // pupil at angle 0 with move (1,0) shifts 8 pixels right.
            eyepos = GetCenterPosition() - new Vector2(5 * m_pupille.Width / 16, m_pupille.Height / 2);
            eyepos += LevelLoader.getPlayer().move() * new Vector2(recta2.Width/4, -recta2.Height/4);
            rm.TexQuadRenderer.Position = new Vector3(eyepos.X, eyepos.Y, 0);
            rm.DrawQuad(rm.ShowCollisions);
        }

    }
}
