/*
 * Draws one textured quad, and a few lines and triangles, through shader effects compiled at run
 * time from the editor's content folder. Callers set size, then scale, rotation and position,
 * which combine into one world matrix; view and projection are set separately. A draw call copies
 * this state into the active effect and issues the primitives. Most draw calls then reset color,
 * tiling ratio and angle to defaults, so per-sprite settings must be applied again before every
 * draw.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor;
using ToMapEditor.Tools;

namespace ToMapEditor.Xna
{
    public class TexQuadRenderer
        : IDisposable
    {
        //====Add 2009-4-24====
        public Vector2 m_wrapRatio;
        /// <summary>
        /// Passed as "offset" only by Draw. Nothing here resets it, so a value persists across
        /// draws.
        /// </summary>
        public Vector2 m_offset;
        //====Add End==========
        #region private filed
        private Texture2D m_texture = null;
        
        private GraphicsDevice m_device;
        private VertexPositionTexture[] m_vertices;
        private VertexBuffer m_vb;
        private int m_width;
        private int m_height;
        private Matrix m_world;
        private Matrix m_view;
        /// <summary>
        /// One-shot flip and scale factor, read only by the Position setter, which sets it back to
        /// (1,1) afterwards.
        /// </summary>
        private Vector2 m_worldScale;
        /// <summary>
        /// Pivot as a fraction of the quad size, where (0.5,0.5) is the center. It is read only
        /// when Position is set.
        /// </summary>
        public Vector2 rotateCenter;
        private float m_angle;
        /// <summary>
        /// Tint sent as "ambientColor". It returns to opaque white after most draws.
        /// </summary>
        public Color m_color;

        private Matrix m_proj;
        private VertexDeclaration m_vDecl;
        private Effect m_effect;
        private Effect m_NormalEffect;   //普通显示方式
        private Effect m_WrapEffect;    //平铺显示方式 Add 2009-4-24
        private Effect m_ShapeEffect;   //画形状时用到的
        #endregion

        #region public filed
        public Matrix Proj
        {
            get { return m_proj; }
            set { m_proj = value; }
        }

        public Vector2 worldScaleVector
        {
            get { return m_worldScale; }
            set { m_worldScale = value; }
        }

        public Matrix View
        {
            get { return m_view; }
            set { m_view = value; }
        }
        /// <summary>
        /// Rebuilding m_world here drops any rotation and translation. Set Width and Height before
        /// Position.
        /// </summary>
        public int Width
        {
            set
            {
                m_width = value;               
                m_world = Matrix.CreateScale(Math.Abs(m_width), Math.Abs(m_height), 1);
            }
        }
        public int Height
        {
            set
            {
                m_height = value;
                m_world = Matrix.CreateScale(Math.Abs(m_width), Math.Abs(m_height), 1);
            }
        }
        public Matrix World
        {
            get { return m_world; }           
        }
        public Texture2D Texture
        {
            get 
            {
                return m_texture;
            }
            set
            {
                m_texture = value;
            }            
        }
         
        /// <summary>
        /// Builds the world matrix: scale the unit quad, move the pivot to the origin, rotate, move
        /// back, then translate. A negative worldScale mirrors the quad, and adding the size to pos
        /// keeps it in place. Example: width 64, scale X -1, pivot 0.5, pos.X 100. x in [0,1]
        /// becomes [-64,0], then [-96,-32], then [-64,0] after a zero rotation, then +164 gives
        /// [100,164].
        /// </summary>
        public Vector3 Position
        {
            set
            {
                Vector3 pos = new Vector3(value.X, value.Y, value.Z);
                if (m_worldScale.X < 0)
                {
                    pos.X = pos.X + m_width;
                }
                if (m_worldScale.Y < 0)
                {
                    pos.Y = pos.Y + m_height;
                }
                m_world = Matrix.CreateScale(m_worldScale.X * Math.Abs(m_width), m_worldScale.Y * Math.Abs(m_height), 1);
                m_world *= Matrix.CreateTranslation(new Vector3(-m_width * rotateCenter.X, -m_height * rotateCenter.Y, 0));
                m_world *= Matrix.CreateRotationZ( m_angle);
                m_world *= Matrix.CreateTranslation(new Vector3(m_width * rotateCenter.X, m_height * rotateCenter.Y, 0));             
                m_world *= Matrix.CreateTranslation(pos);
                m_worldScale = new Vector2(1);
            }
        }

        /// <summary>
        /// Only stores the angle. It takes effect at the next Position set, and draws reset it to
        /// 0.
        /// </summary>
        public float rotation
        {
            set
            {
                m_angle = value;
            }
        }

       
        #endregion

        #region Constructor
        public TexQuadRenderer(GraphicsDevice device)
        {
            m_device = device;

            SamplerState ss = m_device.SamplerStates[0];
            // Wrap addressing on samplers 0 to 15 lets texture coordinates above 1 repeat the
            // texture. createVertice relies on this for tiling.
            for (int i = 0; i < 16; i++)
            {
                m_device.SamplerStates[i].AddressU = TextureAddressMode.Wrap;
                m_device.SamplerStates[i].AddressV = TextureAddressMode.Wrap;
            }
            // Each effect is compiled from its .fx file at construction. A missing file or a
            // compile error makes the constructor fail.
            CompiledEffect ce = Effect.CompileEffectFromFile(PathManager.GetAppPath(@"Content\EditorEffects\sprite.fx"), null, null, CompilerOptions.None, TargetPlatform.Windows);
            // The plain scaling effect is active until SelectRenderType chooses otherwise.
            m_effect = m_NormalEffect = new Effect(m_device, ce.GetEffectCode(), CompilerOptions.None, null);
            //====Add 2009-4-24==========
            CompiledEffect ce2 = Effect.CompileEffectFromFile(PathManager.GetAppPath(@"Content\EditorEffects\Wrapsprite.fx"), null, null, CompilerOptions.None, TargetPlatform.Windows);
            m_WrapEffect = new Effect(m_device, ce2.GetEffectCode(), CompilerOptions.None, null);
            //============================
            CompiledEffect ce3 = Effect.CompileEffectFromFile(PathManager.GetAppPath(@"Content\EditorEffects\ShapeSprite.fx"), null, null, CompilerOptions.None, TargetPlatform.Windows);
            m_ShapeEffect = new Effect(m_device, ce3.GetEffectCode(), CompilerOptions.None, null);

            m_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // Unit quad in triangle-strip order. V is 1 at y=0, so the image is not upside down
            // when y points up.
            this.m_vertices = new VertexPositionTexture[]
            {
                new VertexPositionTexture(new Vector3(0,0,0), new Vector2(0,1)),
                new VertexPositionTexture(new Vector3(0,1,0), new Vector2(0,0)),
                new VertexPositionTexture(new Vector3(1,0,0), new Vector2(1,1)),
                new VertexPositionTexture(new Vector3(1,1,0), new Vector2(1,0)),                    
            };

            this.m_vb = new VertexBuffer(m_device, typeof(VertexPositionTexture), 4, BufferUsage.WriteOnly);
            this.m_vb.SetData<VertexPositionTexture>(this.m_vertices);
            this.m_worldScale = new Vector2(1f,1f);
            this.m_angle = 0f;
            this.m_vDecl = new VertexDeclaration(this.m_device, VertexPositionTexture.VertexElements);
        }
        #endregion

        /// <summary>
        /// Picks the effect that the next Draw, Drawline and DrawTriangle(VertexPositionColor[],
        /// int) calls use. Leaving wrap mode also resets the ratio to (1,1).
        /// </summary>
        public void SelectRenderType(bool wrap)  //Add 2009-4-24
        {
            if(wrap)    //平铺
            {
                this.m_effect = this.m_WrapEffect;
            }
            else   //缩放
            {
                m_wrapRatio = new Vector2(1.0f, 1.0f);
                this.m_effect = this.m_NormalEffect;
            }
        }
        /// <summary>
        /// Rebuilds the unit quad with texture coordinates stretched to ratio. With Wrap
        /// addressing, ratio (3,2) repeats the texture three times across and twice up. It keeps
        /// the same vertical flip as the default quad.
        /// </summary>
        public void createVertice(Vector2 ratio)  //创建自定义的Vertice   Add 2009-4-24
        {
            this.m_vertices = new VertexPositionTexture[]
                {
                    new VertexPositionTexture(new Vector3(0,0,0), new Vector2(0,ratio.Y)),
                    new VertexPositionTexture(new Vector3(0,1,0), new Vector2(0,0)),
                    new VertexPositionTexture(new Vector3(1,0,0), new Vector2(ratio.X,ratio.Y)),
                    new VertexPositionTexture(new Vector3(1,1,0), new Vector2(ratio.X,0.0f)), 
                };
            this.m_vb = new VertexBuffer(m_device, typeof(VertexPositionTexture), 4, BufferUsage.WriteOnly);
            this.m_vb.SetData<VertexPositionTexture>(this.m_vertices);  
        }
  
        /// <summary>
        /// The quad is two strip triangles from four vertices. Culling is off, so a mirrored quad
        /// with reversed winding still shows.
        /// </summary>
        public void Draw(bool wireframe)
        {
            m_device.RenderState.CullMode = CullMode.None;

            m_effect.Parameters["matVP"].SetValue(m_view * m_proj);
            m_effect.Parameters["matW"].SetValue(m_world);
            m_effect.Parameters["SpriteTex"].SetValue(m_texture);          
              
            
            m_effect.Parameters["spriteSize"].SetValue(new int[] {m_width,m_height});
            m_effect.Parameters["ambientColor"].SetValue(m_color.ToVector4());
            m_effect.Parameters["ratio"].SetValue(m_wrapRatio);
            m_effect.Parameters["offset"].SetValue(m_offset);

            

            m_device.VertexDeclaration = m_vDecl;
            m_device.Vertices[0].SetSource(m_vb, 0, VertexPositionTexture.SizeInBytes);
            if (wireframe)
            {
                // SpriteW and Sprite must exist as technique names in every effect that can be
                // active.
                m_effect.CurrentTechnique = m_effect.Techniques["SpriteW"];
            }
            else
            {
                m_effect.CurrentTechnique = m_effect.Techniques["Sprite"];
            }

            m_effect.Begin();
            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                m_device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
                pass.End();
            }
            m_effect.End();
            // Clears color, ratio and angle so that one sprite's settings do not leak into the
            // next sprite.
            resetDefaultSprite();
        }

        /// <summary>
        /// Line strip from vertex i, count 1: draws one edge between quad vertices i and i+1. With
        /// four vertices, i goes from 0 to 2.
        /// </summary>
        public void Drawline(int i)
        {
            m_device.RenderState.CullMode = CullMode.None;
            m_effect.Parameters["matVP"].SetValue(m_view * m_proj);
            m_effect.Parameters["matW"].SetValue(m_world);
            m_effect.Parameters["SpriteTex"].SetValue(m_texture);
            m_effect.Parameters["spriteSize"].SetValue(new int[] { m_width, m_height });
            m_effect.Parameters["ambientColor"].SetValue(m_color.ToVector4());

            m_device.VertexDeclaration = m_vDecl;
            m_device.Vertices[0].SetSource(m_vb, 0, VertexPositionTexture.SizeInBytes);
            m_effect.CurrentTechnique = m_effect.Techniques["Sprite"];
           
            m_effect.Begin();
            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                m_device.DrawPrimitives(PrimitiveType.LineStrip, i, 1);
                pass.End();
            }
            m_effect.End();
            resetDefaultSprite();
        }

        /// <summary>
        /// Issues one triangle from the caller's array without setting or starting any effect. It
        /// uses whatever device and shader state is current.
        /// </summary>
        public void DrawTriangle(VertexPositionColor[] vertices)
        {
            m_device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, vertices, 0, 1);
        }       


        //画区域相交区域时设置为4个点就可以了
        public void DrawTriangle(VertexPositionColor[] vertices, int index)
        {

            m_effect.Parameters["matW"].SetValue(m_world);
            m_effect.Parameters["SpriteTex"].SetValue(m_texture);

            m_effect.Parameters["spriteSize"].SetValue(new int[] { m_width, m_height });
            m_effect.Parameters["ambientColor"].SetValue(m_color.ToVector4());
            m_effect.Parameters["ratio"].SetValue(m_wrapRatio);


            m_device.Vertices[0].SetSource(m_vb, 0, VertexPositionTexture.SizeInBytes);
            m_effect.CurrentTechnique = m_effect.Techniques["Sprite"];

            m_effect.Begin();
            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                m_device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, vertices, index, 1);
                pass.End();
            }
            m_effect.End();
        }

        /// <summary>
        /// Uses the shape effect whatever SelectRenderType chose, and switches to the SpriteW
        /// technique when isSelected is true. The triangle is read from the caller's array starting
        /// at index.
        /// </summary>
        public void DrawTriangle(VertexPositionTexture[] vertices, int index, bool isSelected)
        {
            m_ShapeEffect.Parameters["matVP"].SetValue(m_view * m_proj);
            m_ShapeEffect.Parameters["matW"].SetValue(m_world);
            m_ShapeEffect.Parameters["SpriteTex"].SetValue(m_texture);

            m_ShapeEffect.Parameters["spriteSize"].SetValue(new int[] { m_width, m_height });
            m_ShapeEffect.Parameters["ambientColor"].SetValue(m_color.ToVector4());
            m_ShapeEffect.Parameters["ratio"].SetValue(m_wrapRatio);

            m_device.Vertices[0].SetSource(m_vb, 0, VertexPositionTexture.SizeInBytes);
            m_ShapeEffect.CurrentTechnique = m_ShapeEffect.Techniques["Sprite"];
            if (isSelected)
            {
                m_ShapeEffect.CurrentTechnique = m_ShapeEffect.Techniques["SpriteW"];
            }
            m_ShapeEffect.Begin();
            foreach (EffectPass pass in m_ShapeEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                m_device.DrawUserPrimitives(PrimitiveType.TriangleStrip, vertices, index, 1);
                pass.End();
            }
            m_ShapeEffect.End();
            resetDefaultSprite();
        }

        //使用重载
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.m_vb.Dispose();              
                this.m_vDecl.Dispose();
                this.m_effect.Dispose();                
            }
        }
        /// <summary>
        /// Standard dispose pattern: frees resources now and skips finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Resets tint to opaque white, ratio to (1,1) and angle to 0. Offset, world matrix and
        /// effect choice are left as they are.
        /// </summary>
        public void resetDefaultSprite()
        {
            this.m_wrapRatio = new Vector2(1.0f,1.0f);
            this.m_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            this.m_angle = 0f;
        }
    }
}
