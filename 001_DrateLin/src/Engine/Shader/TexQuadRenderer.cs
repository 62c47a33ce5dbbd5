/*
 * Draws a textured rectangle through an effect that the caller supplies. The rectangle comes from
 * a unit-square vertex buffer that the constructor builds once. Callers set size, position,
 * rotation, scale, tint and wrap ratio through fields and properties, and DrawQuad turns these
 * into a world matrix and effect parameters on every call. InitializeDraw must run before DrawQuad
 * so the device has this renderer's vertex declaration and buffer bound. ResetSamplerStates can
 * also set wrap addressing on the first four samplers. Dispose releases the buffer and
 * declaration, which this class owns, but not the device.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace DrateLin.Engine.Shader
{
    using Effect = Microsoft.Xna.Framework.Graphics.Effect;
	/// <summary>
	/// Description of TexQuadRenderer.
	/// </summary>
	public class TexQuadRenderer : IDisposable
	{
        #region Field Region

        GraphicsDevice m_device;
        VertexPositionTexture[] m_vertices;
        VertexBuffer m_vb;
        VertexDeclaration m_vDecl;
        Vector3 m_position;
        int m_width;
        int m_height;
        float m_angle;
        /// <summary>
        /// Pivot for rotation, in the same pixel units as the scaled quad, because DrawQuad applies
        /// it after scaling.
        /// </summary>
        public Vector2 m_RotateCenter;
        public Vector2 m_wrapRatio;
        public Color m_color;
        Vector2 m_worldScale;

        public Vector2 worldScaleVector
        {
            get { return m_worldScale; }
            set
            {
                m_worldScale = value;
            }
        }

        public int Width
        {
            get { return m_width; }
            set
            {
                m_width = value;
            }
        }

        public float rotation
        {
            get { return m_angle; }
            set
            {
                m_angle = value;
            }
        }

        public int Height
        {
            get { return m_height; }
            set
            {
                m_height = value;
            }
        }
        #endregion



        /// <summary>
        /// Restores an opaque white tint, zero rotation, a wrap ratio of one and unit scale;
        /// position, size and pivot keep their current values.
        /// </summary>
        public void ResetDefault()
        {
            m_color = new Color(1.0f,1.0f,1.0f,1f);
			m_angle = 0;
            m_wrapRatio = Vector2.One;
            m_worldScale = new Vector2(1.0f, 1.0f);
        }
        
		int toto = 0;
        public bool final = false;
        public TexQuadRenderer(GraphicsDevice device)
        {
            m_device = device;
            ResetDefault();
			
            //define the vertex declaration for PositionTexture
            m_vDecl = new VertexDeclaration(m_device, VertexPositionTexture.VertexElements);
			
            //initialize some vertices for a quad made of 2 triangles, 
            //and fill the vertex buffer
            m_vertices = new VertexPositionTexture[]{
                new VertexPositionTexture(new Vector3(0, 0, 0), new Vector2(0, 0)),
                new VertexPositionTexture(new Vector3(0, 1, 0), new Vector2(0, 1)),
                new VertexPositionTexture(new Vector3(1, 0, 0), new Vector2(1, 0)),
                new VertexPositionTexture(new Vector3(1, 1, 0), new Vector2(1, 1)),
            };

            // The four corners of a unit square are listed in triangle-strip order, so two
            // primitives cover it; DrawQuad scales this square to the sprite size rather than
            // rewriting vertices.
            m_vb = new VertexBuffer(m_device, typeof(VertexPositionTexture), m_vertices.Length, BufferUsage.WriteOnly);
            m_vb.SetData<VertexPositionTexture>(m_vertices);
        }

        #region Properties
        public Vector3 Position
        {
            get { return m_position; }
            set
            {
                m_position = value;
            }
        }

        #endregion

        #region Private methods
      
        #endregion

        #region Public methods

        public void InitializeDraw()
        {
            // Culling is off so the quad is drawn whichever way its triangles face, including
            // after rotation or a negative scale.
            m_device.RenderState.CullMode = CullMode.None;
            m_device.VertexDeclaration = m_vDecl;
            // Binds the unit-square buffer to stream 0; DrawQuad draws from whatever is bound
            // here, so this call must come first.
            m_device.Vertices[0].SetSource(m_vb, 0, VertexPositionTexture.SizeInBytes);
        }

        public void ResetSamplerStates()
        {
            // Only samplers 0 through 3 are changed.
            for (int i = 0; i < 4; i++)
            {
                m_device.SamplerStates[i].AddressU = TextureAddressMode.Wrap;
                m_device.SamplerStates[i].AddressV = TextureAddressMode.Wrap;
            }
        }

        //Draws the textured quad
        public void DrawQuad(Effect e)
        {
            Matrix worldMatrix = Matrix.Identity;
            // XNA multiplies row vectors, so these transforms apply in the order written: scale
            // the unit square to pixels, rotate about the pivot, then place the result.
            worldMatrix *= Matrix.CreateScale(m_worldScale.X * m_width, m_worldScale.Y * m_height, 1);
            worldMatrix *= Matrix.CreateTranslation(new Vector3(-m_RotateCenter.X, -m_RotateCenter.Y, 0));
            worldMatrix *= Matrix.CreateRotationZ(m_angle);
            worldMatrix *= Matrix.CreateTranslation(new Vector3(m_RotateCenter.X, m_RotateCenter.Y, 0));
            // This line and the next keep the scaled quad centred where the unscaled one would
            // sit. For width 100 and scale X 2, the quad spans 0 to 200, moves by 50 and then by
            // -100, and ends spanning -50 to 150, centred on 50 like an unscaled 100-wide quad.
            worldMatrix *= Matrix.CreateTranslation(m_width / 2f, m_height / 2f, 0);
            worldMatrix *= Matrix.CreateTranslation(-m_width * m_worldScale.X /2, -m_height * m_worldScale.Y / 2f, 0);
            worldMatrix *= Matrix.CreateTranslation(m_position);
            // These names must match parameters declared in the effect.
            e.Parameters["matW"].SetValue(worldMatrix);
			e.Parameters["spriteSize"].SetValue(new int[] {m_width, m_height});
			e.Parameters["ambientColor"].SetValue(m_color.ToVector4());
            e.Parameters["ratio"].SetValue(m_wrapRatio);

            //applying the specified effect
			e.Begin();
            // Only the first pass of the current technique is drawn.
            EffectPass pass = e.CurrentTechnique.Passes[0];
            pass.Begin();
            m_device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
            pass.End();
            e.End();
        }
        #endregion

        #region IDisposable Method
        /// <summary>
        /// The buffer and declaration are released only when called through Dispose(); the device
        /// belongs to the caller and is left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(m_vb != null)
                    m_vb.Dispose();
                if(m_vDecl != null)
                    m_vDecl.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
