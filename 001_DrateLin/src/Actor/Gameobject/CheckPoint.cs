/*
 * A fixed checkpoint object that captures the player on contact. OnCollide registers this
 * checkpoint with the player and sets m_onCollid. While m_onCollid is set, update snaps the player
 * to the checkpoint centre each frame. Draw then overlays an eye whose pupil follows the stick,
 * plus one arrow per exit, and highlights the exit that GetBestMatchOut picks. Each
 * GetBestMatchOut call resets freezeTime to 300 ms; update counts it down, and OnCollide refuses
 * to recapture until it is negative. GetRespawnPosistion releases the player by clearing
 * m_onCollid.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Box2D.net;
using DrateLin.Actor.Gameobject;
using DrateLin.Engine;
using DrateLin.Engine.Shader;

namespace DrateLin.Actor.Gameobject
{
    public class CheckPoint : GameObject
    {
        public Texture2D m_offBaseSprite;
        public Texture2D m_onBaseSprite;
        /// <summary>
        /// Indexed by IdConcierge - 1 in the unlit draw, so every exit's IdConcierge must be 1 or
        /// more and fall within the list.
        /// </summary>
        public List<Texture2D> m_offTextureList;
        /// <summary>
        /// Holds two blocks: plain arrows from index 0 and highlighted arrows from index 4. Element
        /// 0 is also read for sizing in every Draw, so the list must be filled before the first
        /// Draw.
        /// </summary>
        public List<Texture2D> m_onTextureList;
        /// <summary>
        /// True when no exit was highlighted on the previous occupied frame, so the select sound
        /// plays once when a highlight appears rather than every frame.
        /// </summary>
        public Boolean needSound;
        public Texture2D m_oeil;
        public Texture2D m_pupille;
        public bool m_onCollid;
        /// <summary>
        /// Milliseconds until the checkpoint may capture again. It starts at 0, and OnCollide needs
        /// a value below zero, so a capture can happen only after update has subtracted some
        /// elapsed time.
        /// </summary>
        public float freezeTime = 0;
        public CheckPoint(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            needSound = true;
            po.m_oWeight = 3;
            po.m_canMove = false;
            m_onCollid = false;
            m_onTextureList = new List<Texture2D>();
            m_offTextureList = new List<Texture2D>();
        }

        /// <summary>
        /// Normalises the exit directions once, so the dot products in Draw are cosines that can be
        /// compared with the 0.5 threshold. The centre uses AABB Y minus half the height: an AABB
        /// (100, 200, 64, 64) gives the centre (132, 168).
        /// </summary>
        public override void intialise()
        {
            base.intialise();
            applyTransition = false;
            cSolver.m_Restitution = COLLID_WITH.NONE;
            foreach (ExitCheckpoint exit in ((checkpointEditor)po).exitList)
            {
                exit.direction = Vector2.Normalize(exit.direction);
            }
            setCenterPosition(new Vector2(po.getAABB().X + po.getAABB().Width / 2,
                                            po.getAABB().Y - po.getAABB().Height / 2));
            angle =  -po.rotation;
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            // Subtracts only the Milliseconds component of the elapsed time, which is 0 to 999,
            // not the total.
            freezeTime -= dt.ElapsedGameTime.Milliseconds;
            if (m_onCollid == true)
            {
                // Leaves the player's animation state alone while it is IN_CHECKPOINT_ANIM and
                // forces IN_CHECKPOINT otherwise. Re-centring every frame keeps the player from
                // drifting off the checkpoint.
                if ( LevelLoader.getPlayer().po.m_State != PlayerStates.IN_CHECKPOINT_ANIM)
                {
                    LevelLoader.getPlayer().setState(PlayerStates.IN_CHECKPOINT);
                }
                LevelLoader.getPlayer().setCenterPosition(GetCenterPosition());
            }

        }
        

        /// <summary>
        /// Shrinks the object's rectangle by 20 px on each side. A 128x128 primitive at (0,0)
        /// becomes (20, 20, 88, 88).
        /// </summary>
        public override Rectangle GetPrimitive()
        {
            int marge = 20;
            Rectangle rect = new Rectangle((int)gameposition.X + marge,
                (int)gameposition.Y + marge,
                po.primitive.Width - marge * 2,
                po.primitive.Height - marge * 2);
            return rect;
        }



        public override void OnCollide(GameObject obj)
        {
            // Only a player whose freeze has run out and who is not already inside a checkpoint is
            // captured.
            if (obj is Players.Player && freezeTime < 0 &&
                obj.po.m_State != PlayerStates.IN_CHECKPOINT )
            {
                obj.stopStateSounds();
                AudioEngine.PlayFx("Flyn_normal", "Flyn_checkpoint_in");
                bool resetTimer = true;
                        // The Save sound plays only when the player's stored checkpoint is a
                        // different one from this.
                        if (((Players.Player)obj).m_currentCheckpoint != this)
                        {
                            AudioEngine.PlayFx("Environnement", "Save");
                            resetTimer=true;
                        }
                
                ((Players.Player)obj).SetCheckPoint(this);
                obj.CheckPointReset(resetTimer);
                m_onCollid = true;
            }
        }


        public override void LeaveContact(GameObject g)
        {
            base.LeaveContact(g);
        }
        #region Drawing Method

        /// <summary>
        /// Culls the checkpoint against the camera's scaled viewport using the size-based AABB, and
        /// caches the result in m_isInFrustrum.
        /// </summary>
        public override bool IsInFrustrum(RenderManager renderManager)
        {
            m_isInFrustrum = true;
            if (!renderManager.Camera.ScaledViewport.Intersects(GetPoSizeAabbBox()))
            {
                m_isInFrustrum = false;
            }

            return m_isInFrustrum;
        }


        public override void Draw(RenderManager rm)
        {

            TexQuadRenderer TexQuadRenderer = rm.TexQuadRenderer;

            // Transitions stay off for the whole draw and are switched back on at the end of Draw.
            rm.ShaderManager.applyTransition = false;
            rm.ShaderManager.setCurrentShaderParams();


            // The base sprite must be swapped before base.Draw, which renders po.sprite.
            if (m_onCollid)
            {
                po.sprite = po.sprite_subtile = m_onBaseSprite;
            }
            else
            {
                po.sprite = po.sprite_subtile = m_offBaseSprite;
            }
            base.Draw(rm);
            TexQuadRenderer.rotation = 0;
            // The difference in size between an arrow texture and the base sprite. Arrows are
            // shifted back by half of it so they centre on the base. For example, a 160x160 arrow
            // over a 128x128 base gives (32,32), and the arrows are drawn at gameposition minus
            // 17.
            Vector2 spriteOffset = new Vector2(m_onTextureList[0].Width  - po.sprite.Width,
                                                m_onTextureList[0].Height - po.sprite.Height);
            if (m_onCollid == true)
            {
                Vector2 center;
                center = new Vector2(GetPrimitive().Width, GetPrimitive().Height);
                TexQuadRenderer.m_RotateCenter = center / 2;
                Texture2D tex;
                {
                    tex = m_oeil;
                    rm.SetDeviceTexture(tex);

                    Rectangle finalRect =
                            PhysicEngine.getAABBRect(new Rectangle(0, 0, m_oeil.Width, m_oeil.Height), angle);

                    // The eye is drawn one pixel larger and centred on the checkpoint centre.
                    TexQuadRenderer.Width = m_oeil.Width + 1;
                    TexQuadRenderer.Height = m_oeil.Height + 1;

                    TexQuadRenderer.m_color = po.teinte;

                    Vector2 position2 =  GetCenterPosition() - new Vector2(m_oeil.Width / 2, m_oeil.Height / 2);
                    TexQuadRenderer.Position = new Vector3(position2.X, position2.Y, 0);

                    rm.DrawQuad(rm.ShowCollisions);
                }

                {
                    rm.SetDeviceTexture(m_pupille);

                    TexQuadRenderer.Width = m_pupille.Width ;
                    TexQuadRenderer.Height = m_pupille.Height ;

                    TexQuadRenderer.m_color = po.teinte;
                    Rectangle finalRect =PhysicEngine.getAABBRect(new Rectangle(0, 0, m_pupille.Width, m_pupille.Height), angle);

                    // The pupil starts 5/16 of its width left of centre, then moves by the stick
                    // times a quarter of its rotated bounds, with Y negated. For a 32 px wide
                    // pupil and a stick of (1,0), it moves 8 px right.
                    Vector2 position2 =GetCenterPosition() - new Vector2(5*m_pupille.Width / 16, m_pupille.Height / 2);
                    position2 += LevelLoader.getPlayer().move() * new Vector2(finalRect.Width / 4, -finalRect.Height / 4);
                    TexQuadRenderer.Position = new Vector3(position2.X, position2.Y, 0);
                    rm.DrawQuad(rm.ShowCollisions);
                }

                bool collide = true;
                rm.ShaderManager.applyTransition = false;
                Vector2 playerMove = LevelLoader.getPlayer().move();
                if (playerMove != Vector2.Zero)
                {
                    playerMove = Vector2.Normalize(playerMove);
                }
                float seuil = 0.9f;
                seuil = 0.5f;
                // This call also resets freezeTime to 300 on every occupied frame.
                OutCheckPoint outCheck = GetBestMatchOut();
                bool match =false;
                int i = -1;
                foreach (ExitCheckpoint exit in ((checkpointEditor)po).exitList)
                {
                    ExitCheckpoint poEx = (ExitCheckpoint)exit;
                    i++;
                    int offset = 0;
                    // Y is negated, matching GetBestMatchOut. An exit lights up only if it clears
                    // 0.5 and is also the best-match index.
                    float dotProduct = (poEx.direction.X * playerMove.X);
                    dotProduct += (-poEx.direction.Y * playerMove.Y);
                    if (dotProduct > seuil &&
                        i == outCheck.outID)
                    {
                        collide = false;
                        offset += 4;
                        match = true;
                    }
                    // Adding 4 picks the highlighted variant. An exit with IdConcierge 2 uses
                    // index 5 when highlighted and index 1 otherwise.
                    Texture2D outTex = m_onTextureList[offset + (poEx.IdConcierge - 1)];
                    TexQuadRenderer.m_RotateCenter = new Vector2((outTex.Width + 1) / 2, (outTex.Height + 1) / 2);
                    TexQuadRenderer.Width = outTex.Width + 1;
                    TexQuadRenderer.Height = outTex.Height + 1;
                    rm.SetDeviceTexture(outTex);
                    TexQuadRenderer.rotation = getoutAngle(poEx.direction);
                    // Every arrow shares one position; only the rotation from getoutAngle differs
                    // between exits.
                    TexQuadRenderer.Position = new Vector3(gameposition.X - 1 - spriteOffset.X / 2, gameposition.Y - 1 - spriteOffset.Y / 2, 0);
                    rm.DrawQuad(rm.ShowCollisions);
                }
                if (collide == false && needSound == true)
                {
                       AudioEngine.PlayFx("Environnement", "Save_select");
                }
                // Remembers whether any exit was highlighted, so the sound above fires once on
                // each change to a highlighted state.
                needSound = collide;
            }
            else
            {
                rm.ShaderManager.applyTransition = false;

                foreach (ExitCheckpoint exit in ((checkpointEditor)po).exitList)
                {
                    ExitCheckpoint poEx = (ExitCheckpoint)exit;
                    Texture2D outTex = m_offTextureList[poEx.IdConcierge - 1];
                    TexQuadRenderer.m_RotateCenter = new Vector2((outTex.Width + 1) / 2, (outTex.Height + 1) / 2);
                    TexQuadRenderer.Width = outTex.Width + 1;
                    TexQuadRenderer.Height = outTex.Height + 1;
                    rm.SetDeviceTexture(outTex);
                    TexQuadRenderer.rotation = getoutAngle(poEx.direction);
                    TexQuadRenderer.Position = new Vector3(gameposition.X - 1 - spriteOffset.X / 2, gameposition.Y - 1 - spriteOffset.Y / 2, 0);
                    rm.DrawQuad(rm.ShowCollisions);
                }
            }
            rm.ShaderManager.applyTransition = true;

        }



        /// <summary>
        /// Turns a unit vector into a rotation. Acos of X gives 0 to π, the sign comes from Y, and
        /// 1.57 is subtracted. For example, (0,1) gives about 0, and (1,0) gives -1.57. An X
        /// outside [-1,1] makes Acos return NaN.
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
        public Vector2 GetRespawnPosistion()
        {
            Vector2 pos = GetCenterPosition();
            m_onCollid = false;
            return pos;
        }

        /// <summary>
        /// Picks the exit with the largest dot product above 0.5. Because of &gt;=, an equal later
        /// score replaces an earlier one. With no match, the result is Zero, -1 and -1. For
        /// example, with exits (1,0) and (0,1) and a stick of (0.8,-0.6), the scores are 0.8 and
        /// 0.6, so exit 0 wins.
        /// </summary>
        public OutCheckPoint GetBestMatchOut()
        {
            OutCheckPoint outResult;
            Vector2 outDirection = Vector2.Zero;
            float seuilDot = 0;
            int matchId = -1;
            Vector2 playerMove = LevelLoader.getPlayer().move();
            if (playerMove != Vector2.Zero)
            {
                playerMove = Vector2.Normalize(playerMove);
            }

            int i = 0;
            int matchOutId = -1;
            foreach (ExitCheckpoint exit in ((checkpointEditor)po).exitList)
            {
                float dotProduct = 0;
                // Each exit's direction is normalised in place on every call.
                exit. direction.Normalize();
                playerMove.Normalize();
                dotProduct = (exit.direction.X * playerMove.X);
                dotProduct += (-exit.direction.Y * playerMove.Y);
                if (dotProduct >= seuilDot && dotProduct > 0.5)
                {
                    outDirection = exit.direction;
                    seuilDot = dotProduct;
                    matchId = exit.IdConcierge;
                    matchOutId = i;
                }
                i++;
            }
            freezeTime = 300;
            outResult.matchOut = outDirection;
            outResult.m_careTakerId = matchId;
            outResult.outID = matchOutId;
            return outResult;
        }
    
    }
}
