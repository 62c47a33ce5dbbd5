/*
 * Draws and updates the level's decorative layers: back backgrounds, foregrounds, player-level
 * foregrounds, first-front elements, borders, and optional debug views of platforms and shapes.
 * Each draw pass walks one list on the LevelContainer. Elements that carry an m_apm movie and are
 * not marked RenderToTexture go through gfxDraw; all others go through the single shared
 * TexQuadRenderer and ShaderManager. For those, quad geometry is set first, then a shader is
 * switched in and its parameters pushed, then the technique is drawn. update is meant to run
 * before the draw passes each frame, because it refreshes the frustum flags the passes test and
 * pushes camera-relative transforms into movie elements; elements whose update reports completion
 * are removed from their list once iteration ends.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

using ScaleformNet;
using DrateLin.Engine.Shader;

using DrateLin.Engine.Shader.Shaders;

namespace DrateLin.Engine.Background
{
    /// <summary>
    /// Every pass reads the same camera and mutates the one TexQuadRenderer owned by the
    /// RenderManager, so any quad property a pass does not set keeps the value left by the previous
    /// draw.
    /// </summary>
    public class backgroundManager
    {
        public int m_fallingTime;

        public float m_UpBulleRate;
        public int m_NbUpBulleToAdd;

        public int levelWidth;
        public RenderManager RenderManager { get; private set; }
        public LevelContainer LevelLoader { get; private set; }
        public backgroundManager(RenderManager rm,LevelContainer l)
        {
            RenderManager = rm;
            LevelLoader = l;
        }

        ///<summary>
        /// Dessine tout les backgrounds derrière la map 
        ///</summary>
        public void DrawBack()
        {
            TexQuadRenderer quad = RenderManager.TexQuadRenderer;
            ShaderManager shader = RenderManager.ShaderManager;

            Vector2 CamPos = RenderManager.Camera.Position;
            foreach (GameBackground bg in LevelLoader.m_pbackgrounds)
            {
                ToMapEditor.Selectable.Background elem = bg.m_EditorBg;
                // m_isinFrustrum is refreshed in update, so this pass draws whatever was in view
                // at the last update call.
                if (!bg.m_isinFrustrum)
                {
                    continue;
                }
                // A movie element marked RenderToTexture is not rendered here as a movie; it falls
                // through to the textured-quad path like a plain sprite.
                if ((bg.m_apm != null) && (!bg.m_EditorBg.RenderToTexture))
                {
                    gfxDraw(RenderManager, bg);
                    continue;
                }
                string shadername = elem.getShaderType();
                // Back layers map the generic "normal" shader type to "spriteBG", while the three
                // front passes map it to "sprite"; this is the only difference between this loop
                // and theirs.
                if(shadername.CompareTo("normal") == 0)
                    shadername = "spriteBG";
                ClassicDraw(RenderManager, bg, shadername);

            }
        }

        private void ClassicDraw(RenderManager rm, GameBackground gbg, string shadername)
        {
            if (!gbg.m_visible)
            {
                return;
            }
            TexQuadRenderer quad = rm.TexQuadRenderer;
            ShaderManager shader = rm.ShaderManager;
            ToMapEditor.Selectable.Background elem = gbg.m_EditorBg;
            Vector2 CamPos = rm.Camera.Position;
            // Enabled on every call, so transitions stay on even if a previous pass or the debug
            // view changed the flag.
            this.RenderManager.ShaderManager.applyTransition = true;
            Texture2D sprite_to_use = PrepareTexture(gbg);
            // Ratio of drawn size to sprite size sets how many times the texture repeats, e.g. a
            // 512x256 primitive with a 128x128 sprite gives (4, 2); it is reset to one repeat when
            // wrapping is off.
            quad.m_wrapRatio = new Vector2(elem.primitive.Width, elem.primitive.Height) / elem.SpriteSize ;

            if (!elem.wrapTexture)
                quad.m_wrapRatio = Vector2.One; 

            quad.m_color = elem.teinte;
            RenderManager.SetDeviceTexture(sprite_to_use);

            quad.Width = elem.primitive.Width;
            quad.Height = elem.primitive.Height;

            // A Left-facing element mirrors the quad horizontally through a world scale of -1 on
            // X.
            Vector2 directionrot = new Vector2(1, 1);
            if (elem.m_direction == ToMapEditor.Selectable.Physicobject.Direction.Left)
            {
                directionrot.X = -1;
            }

            quad.worldScaleVector = directionrot;

            Vector2 tmp = new Vector2(elem.primitive.Width, elem.primitive.Height);
            // The pivot is the quad centre, mirrored with the scale, e.g. a 200x100 Left element
            // pivots at (-100, 50).
            quad.m_RotateCenter = directionrot * tmp / 2;
            // Editor rotation is negated before reaching the quad, so the two use opposite
            // rotation directions.
            quad.rotation = -elem.rotation;

            // Parallax: the camera offset is scaled by m_scrollSpeed, and Y subtracts the height,
            // then both are truncated to whole pixels. With X=100, Y=300, Height=50, scroll 0.5
            // and camera (40, 20): X = 100 + 20 = 120, Y = 300 - 50 - 10 = 240.
            Vector3 pos = new Vector3((int)(elem.primitive.X + elem.m_scrollSpeed * CamPos.X), (int)(elem.primitive.Y - elem.primitive.Height - elem.m_scrollSpeed * CamPos.Y), 0);
            quad.Position = pos;
            // Shader values must be assigned after SwitchShader, because m_currentShader refers to
            // the newly selected shader only from this point.
            shader.SwitchShader(shadername, "normal");
            shader.m_currentShader.random = gbg.m_randomShader;
            shader.m_currentShader.m_speed = elem.shaderSpeed;
            // Pushes the values just assigned to the effect; without it the draw would use the
            // previous element's random seed and speed.
            shader.setCurrentShaderParams();

            // Each element supplies its own technique name, so one shader can be drawn with
            // different techniques.
            RenderManager.DrawTechnique(elem.getShaderTechnique());
        }

        ///<summary>
        /// Dessine les maps de premier plan (qui sont rendu à l'écran une fois la map dessinée)
        ///</summary>
        public void DrawFront()
        {
            Vector2 CamPos = RenderManager.Camera.Position;
            TexQuadRenderer quad = RenderManager.TexQuadRenderer;
            ShaderManager shader = RenderManager.ShaderManager;

            // Same rules as DrawBack, run over the foreground list after the map has been drawn.
            foreach (GameBackground bg in LevelLoader.m_Fronts)
            {
                ToMapEditor.Selectable.Background elem = bg.m_EditorBg;
                if (!bg.m_isinFrustrum)
                {
                    continue;
                }
                if ((bg.m_apm != null) && (!bg.m_EditorBg.RenderToTexture))
                {
                    gfxDraw(RenderManager, bg);
                    continue;
                }
                string shadername = elem.getShaderType();
                if (shadername.CompareTo("normal") == 0)
                    shadername = "sprite";
                ClassicDraw(RenderManager, bg, shadername);
            }
        }

        public void DrawPlayerLevelFront()
        {
            // Identical to DrawFront but over the list of foregrounds drawn at player level.
            foreach (GameBackground bg in LevelLoader.m_FrontsPlayer)
            {
                ToMapEditor.Selectable.Background elem = bg.m_EditorBg;
                TexQuadRenderer quad = RenderManager.TexQuadRenderer;
                ShaderManager shader = RenderManager.ShaderManager;
                if (!bg.m_isinFrustrum)
                {
                    continue;
                }
                if ((bg.m_apm != null) && (!bg.m_EditorBg.RenderToTexture))
                {
                    gfxDraw(RenderManager, bg);
                    continue;
                }
                string shadername = elem.getShaderType();
                if (shadername.CompareTo("normal") == 0)
                    shadername = "sprite";
                ClassicDraw(RenderManager, bg, shadername);
            }
        }

        public void DrawFirstFront()
        {

            Vector2 CamPos = RenderManager.Camera.Position;
            TexQuadRenderer quad = RenderManager.TexQuadRenderer;
            ShaderManager shader = RenderManager.ShaderManager;
            // Set once here for both loops below; ClassicDraw sets it again for every element.
            RenderManager.ShaderManager.applyTransition = true;

            foreach (GameBackground bg in LevelLoader.m_FirstFront)
            {

                ToMapEditor.Selectable.Background elem = bg.m_EditorBg;
                if (!bg.m_isinFrustrum)
                {
                    continue;
                }
                if ((bg.m_apm != null) && (!bg.m_EditorBg.RenderToTexture))
                {
                    gfxDraw(RenderManager, bg);
                    continue;
                }
                string shadername = elem.getShaderType();
                if (shadername.CompareTo("normal") == 0)
                    shadername = "sprite";
                ClassicDraw(RenderManager, bg, shadername);

            }

            foreach (GameBackground bg in LevelLoader.m_Borders)
            {
                ToMapEditor.Selectable.Background elem = bg.m_EditorBg;

                // Borders are not filtered by m_isinFrustrum; they are culled here against the
                // scaled viewport, using the same parallax shift as drawing. Movie borders are
                // never culled by this test.
                var AABB = elem.getAABB();
                Rectangle rectToTestCollision = new Rectangle(
                    (int)(AABB.X + (elem.m_scrollSpeed) * CamPos.X),
                    (int)(AABB.Y - AABB.Height - (elem.m_scrollSpeed) * CamPos.Y),
                    AABB.Width,
                    AABB.Height);
                if (!RenderManager.Camera.ScaledViewport.Intersects(rectToTestCollision) && bg.m_apm == null)
                {
                    continue;
                }
                if ((bg.m_apm != null) && (!bg.m_EditorBg.RenderToTexture))
                {
                    gfxDraw(RenderManager, bg);
                    continue;
                }
                // Borders always use the "border" shader, whatever shader type the element names.
                string shadername = "border";

                Rectangle tmpPrimitive = elem.primitive;
                tmpPrimitive.Y = elem.primitive.Y - elem.primitive.Height;

                Texture2D sprite_to_use = PrepareTexture(bg);

                // Same wrap rule as ClassicDraw: one repeat when wrapping is off, otherwise drawn
                // size divided by sprite size.
                if(!elem.wrapTexture)
                    quad.m_wrapRatio = Vector2.One; 
                else
                    quad.m_wrapRatio = new Vector2(elem.primitive.Width, elem.primitive.Height) / elem.SpriteSize ;

                quad.m_color = elem.teinte;
                RenderManager.SetDeviceTexture(sprite_to_use);

                // The quad grows by 2 and its position below moves by -1 on each axis, adding a
                // one-pixel margin all round; a 100x40 border draws as 102x42 starting one pixel
                // up and left.
                quad.Width = elem.primitive.Width + 2;
                quad.Height = elem.primitive.Height + 2;
                Vector2 directionrot = new Vector2(1, 1);
                if (elem.m_direction == ToMapEditor.Selectable.Physicobject.Direction.Left)
                {
                    directionrot.X = -1;
                }
                quad.worldScaleVector = directionrot;
                quad.rotation = -elem.rotation;

                Vector2 tmp = new Vector2(elem.primitive.Width , elem.primitive.Height);
                // The pivot comes from the un-enlarged size, so rotation is about the centre of
                // the original primitive.
                quad.m_RotateCenter = directionrot*tmp / 2;


                Vector3 pos = new Vector3((int)(elem.primitive.X + (elem.m_scrollSpeed) * CamPos.X - 1),
                                          (int)(elem.primitive.Y - elem.primitive.Height - elem.m_scrollSpeed * CamPos.Y - 1)
                                          , 0);
                quad.Position = pos;


                // The casts below require the "border" entry to be a BorderShader; any other type
                // throws InvalidCastException.
                this.RenderManager.ShaderManager.SwitchShader(shadername, "normal");
                ((BorderShader)shader.m_currentShader).appelSize = elem.primitive;
                ((BorderShader)shader.m_currentShader).random = bg.m_randomShader;
                ((BorderShader)shader.m_currentShader).rotation = elem.rotation;
                shader.m_currentShader.m_speed = elem.shaderSpeed;
                shader.setCurrentShaderParams();

                RenderManager.DrawTechnique(elem.getShaderTechnique());
            }
        }
        ///<summary>
        /// Dessine les plateformes en élément graphiques
        ///</summary>

        public void DrawBoiteCol()
        {
            TexQuadRenderer quad = RenderManager.TexQuadRenderer;

            // Draws only when at least one of the three debug display flags is on.
            if (RenderManager.ShowPlateforme
               || RenderManager.ShowCollisions || RenderManager.BoiteDeCol)
            {
                RenderManager.resetDefaultSprite();
                this.RenderManager.ShaderManager.applyTransition = true;
                foreach (ToMapEditor.Selectable.Plateforme pg in LevelLoader.m_pGrounds)
                {
                    // Each platform picks its texture for its own vision layer.
                    Texture2D sprite_to_use = pg.GetTexture(pg.m_visionLayer);
                    RenderManager.SetDeviceTexture(sprite_to_use);
                    quad.Width = pg.GetBox().Width;
                    quad.Height = pg.GetBox().Height;

                    quad.rotation = -pg.rotation;
                    Vector2 tmp = new Vector2(pg.GetBox().Width, pg.GetBox().Height);
                    quad.m_RotateCenter = tmp / 2;

                    // Ropes get a fixed yellowish tint and skip the vision-layer fading applied to
                    // other platforms.
                    if (pg is ToMapEditor.Selectable.Rope)
                    {
                        quad.m_color = new Color(0.7f, 0.7f, 0.4f, 1);
                    }
                    else
                    {
                        float alpha = 1;
                        // Platforms on a layer other than the current vision, and not on ALL, are
                        // drawn at 20% opacity.
                        if (pg.m_visionLayer != LevelLoader.GameContext.vision && pg.m_visionLayer != ToMapEditor.Selectable.Vision_Layer.ALL)
                        {
                            alpha = 0.2f;
                        }
                        quad.m_color = new Color(1, 1, 1, alpha);
                    }

                    // Boxes are placed directly at their game coordinates, with no parallax shift.
                    quad.Position = new Vector3(pg.GetBox().X, pg.GetBox().Y, 0);
                    RenderManager.DrawQuad(pg.isSelected);
                }

                // The shape shader is selected once, before the loop, for every shape drawn below.
                this.RenderManager.ShaderManager.SwitchShader("shape", "normal");

                foreach (ToMapEditor.Selectable.ToMapShape shape in LevelLoader.m_shape.Keys)
                {
                    // Skips shapes outside the scaled viewport and shapes flagged visible, so this
                    // loop draws only in-view shapes that are not flagged visible.
                    if (!shape.getGameAABB().Intersects(RenderManager.Camera.ScaledViewport) ||
                        shape.visible)
                    {
                        continue;
                    }
                    float alpha = 1;
                    // Same fading rule as platforms, but at 25% opacity and compared against the
                    // vision in RenderManager.Game.GameContext.
                    if (shape.m_vision_layer != RenderManager.Game.GameContext.vision && shape.m_vision_layer != ToMapEditor.Selectable.Vision_Layer.ALL)
                    {
                        alpha = 0.25f;
                    }
                    Color col = new Color(1, 1, 1, alpha);
                    if (shape.visible)
                    {
                        RenderManager.DrawShape(shape, shape.GetTexture(RenderManager.Game.GameContext.vision), col);

                    }
                    else
                    {
                        // Non-visible shapes are drawn untextured, tinted only by the computed
                        // alpha.
                        RenderManager.DrawShape(shape, null, col);

                    }

                }
            }
        }

        public void DrawTexturedShapes()
        {
            // Every shape key is drawn, with no viewport test.
            foreach (ToMapEditor.Selectable.ToMapShape shape in LevelLoader.m_shape.Keys)
            {
                RenderManager.DrawTexturedShape(shape, true, false);
            }
        }

        /// <summary>
        /// Returns the element's sprite_subtile texture while the game is in the HALLU vision
        /// layer, if one is set; otherwise returns the regular sprite.
        /// </summary>
        public Texture2D PrepareTexture(GameBackground gbg)
        {
            ToMapEditor.Selectable.Background elem = gbg.m_EditorBg;
            Texture2D sprite_to_use = elem.sprite;
            if (this.RenderManager.Game.GameContext.vision == ToMapEditor.Selectable.Vision_Layer.HALLU)
            {
                if (elem.sprite_subtile  != null)
                {
                    sprite_to_use = elem.sprite_subtile;
                }
            }
            return sprite_to_use;
        }
        ///<summary>
        /// Mets à jour la simulation du décors
        /// </summary>
        public void update(GameTime gameTime)
        {
            // Finished elements are collected and removed after each loop, because removing from a
            // list inside its own foreach throws InvalidOperationException.
            List<GameBackground> bgToDel = new List<GameBackground>();
            List<GameBackground> frontToDel = new List<GameBackground>();
            List<GameBackground> frontPlayerToDel = new List<GameBackground>();
            List<GameBackground> firstFrontToDel = new List<GameBackground>();
            foreach (GameBackground bg in LevelLoader.m_pbackgrounds)
            {
                // For back layers the movie transform is set before the frustum and Alive checks,
                // so dead backgrounds still receive it; the front lists check Alive first.
                if (bg.m_apm != null)
                {
                    SetGfxParams(RenderManager, bg);
                }
                // Runs for every element, alive or not, so the draw passes can rely on the stored
                // flag instead of testing the camera themselves.
                bg.isInFrustrum(RenderManager.Camera);
                if (!bg.Alive)
                    continue;
                // update returns true when the element should be removed. It receives only the
                // Milliseconds component of the elapsed time, e.g. 16 for a 16.67 ms frame.
                if (bg.update(gameTime.ElapsedGameTime.Milliseconds)) bgToDel.Add(bg);
            }

            foreach (GameBackground bg in LevelLoader.m_Fronts)
            {
                bg.isInFrustrum(RenderManager.Camera);
                if (!bg.Alive)
                    continue;
                if (bg.m_apm != null)
                {
                    SetGfxParams(RenderManager, bg);
                }
                if (bg.update(gameTime.ElapsedGameTime.Milliseconds)) frontToDel.Add(bg);
            }
            foreach (GameBackground bg in LevelLoader.m_FrontsPlayer)
            {
                bg.isInFrustrum(RenderManager.Camera);
                if (!bg.Alive)
                    continue;
                if (bg.m_apm != null)
                {
                    SetGfxParams(RenderManager, bg);
                }
                if (bg.update(gameTime.ElapsedGameTime.Milliseconds)) frontPlayerToDel.Add(bg);
            }
            foreach (GameBackground bg in LevelLoader.m_FirstFront)
            {
                bg.isInFrustrum(RenderManager.Camera);
                if (!bg.Alive)
                    continue;
                if (bg.m_apm != null)
                {
                    SetGfxParams(RenderManager, bg);
                }
                if (bg.update(gameTime.ElapsedGameTime.Milliseconds)) firstFrontToDel.Add(bg);
            }

            // Each removal list is applied to its own source list, so an element is removed only
            // from the layer it was updated in.
            foreach (GameBackground bg in bgToDel)
            {
                LevelLoader.m_pbackgrounds.Remove(bg);

            }

            foreach (GameBackground bg in frontToDel)
            {
                LevelLoader.m_Fronts.Remove(bg);
            }

            foreach (GameBackground bg in frontPlayerToDel)
            {
                LevelLoader.m_FrontsPlayer.Remove(bg);
            }

            foreach (GameBackground bg in firstFrontToDel)
            {
                LevelLoader.m_FirstFront.Remove(bg);
            }


            bgToDel.Clear();
            frontToDel.Clear();
            frontPlayerToDel.Clear();
            firstFrontToDel.Clear();

        }

        ///<summary>
        /// Dessine l'élément GFX dans son conteneur dédié
        ///</summary>

        public void gfxDraw(RenderManager renderManager, GameBackground bg)
        {
            // Hidden movie elements are skipped entirely and do not count toward drawCount.
            if(!bg.m_visible)
            {
                return;    
            }
            // InitializeDraw and ResetSamplerState run after the movie renders, so the next quad
            // draw starts from the render manager's own setup.
            bg.m_apm.Render();
            renderManager.InitializeDraw();
            renderManager.ResetSamplerState();
            // Counts each rendered movie element as one draw.
            renderManager.drawCount++;
        }

        public virtual void SetGfxParams(RenderManager renderManager, GameBackground bg)
        {
            if (bg.m_EditorBg.RenderToTexture)
            {
                bg.m_apm.SetPosition(0, 0);
                bg.m_apm.SetRotation(0);
                bg.m_apm.SetScale(1, 1);
            }
            Vector2 CamPos = renderManager.Camera.Position;
            // Scale equals the camera's resolution zoom; a Left-facing element gets a negative X
            // scale to mirror it.
            Vector2 Size = Vector2.One * renderManager.Camera.m_ResolutionZoom;
            if (bg.m_EditorBg.m_direction == ToMapEditor.Selectable.Physicobject.Direction.Left)
            {
                Size.X = Size.X * -1;
            }
            Vector2 pos = bg.m_EditorBg.getCenterPosition() * new Vector2(1, -1);
            // The anchor is the element position plus animationCenter scaled by sprite size, e.g.
            // position (100, 200), animationCenter (0.5, 0.5) and SpriteSize (64, 32) give (132,
            // 216).
            pos = bg.m_EditorBg.position + bg.m_EditorBg.animationCenter * bg.m_EditorBg.SpriteSize;
            // Applies the same parallax shift as the quad path, truncated to whole pixels.
            pos = new Vector2((int)(pos.X + (bg.m_EditorBg.m_scrollSpeed) * CamPos.X), (int)(pos.Y - (bg.m_EditorBg.m_scrollSpeed) * CamPos.Y));
            // Half the game area in screen units, used to move the origin from the screen centre.
            Vector2 Hdg = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2;
            // Converts to screen space: subtract the camera with Y flipped, scale by zoom, then
            // add the half-screen offset. For pos (132, 216), camera (32, -16), zoom 2 and Hdg
            // (640, 360): (100, 200) * 2 + (640, 360) = (840, 760).
            Vector2 renderpos = (pos - (CamPos * new Vector2(1, -1))) * renderManager.Camera.m_ResolutionZoom + Hdg;

            // Unlike the quad path, the movie receives the editor rotation unchanged.
            bg.m_apm.SetRotation(bg.m_EditorBg.rotation);
            bg.m_apm.SetScale(Size.X, Size.Y);

            bg.m_apm.SetPosition(renderpos.X, renderpos.Y);
        }
    }
}
