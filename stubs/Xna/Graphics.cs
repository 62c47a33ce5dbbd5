// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics: device, states, textures, vertices), written for this project.
// Nothing is drawn: the device keeps the states it is given and the draw calls do nothing.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { One, SourceAlpha, InverseSourceAlpha }
    public enum BlendFunction { Add }
    public enum BufferUsage { WriteOnly }
    public enum CullMode { None }
    public enum FillMode { Solid, WireFrame }
    public enum PresentInterval { One }
    public enum PrimitiveType { LineStrip, TriangleStrip }
    public enum TextureAddressMode { Wrap }
    public enum SurfaceFormat { Color }
    public enum ImageFileFormat { Png }
    public enum DeviceType { Hardware }

    public abstract class GraphicsResource : IDisposable
    {
        private bool m_isDisposed;

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        public virtual void Dispose()
        {
            m_isDisposed = true;
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public PresentInterval PresentationInterval { get; set; }
        public bool IsFullScreen { get; set; }
    }

    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class DisplayMode
    {
        private int m_width;
        private int m_height;

        internal DisplayMode(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public int Width { get { return m_width; } }
        public int Height { get { return m_height; } }
        public float AspectRatio { get { return m_width / (float)m_height; } }
    }

    public class GraphicsAdapter
    {
        private static readonly GraphicsAdapter s_defaultAdapter = new GraphicsAdapter();

        public static GraphicsAdapter DefaultAdapter
        {
            get { return s_defaultAdapter; }
        }

        /// <summary>The primary screen's size, or 1280x720 when there is none.</summary>
        public DisplayMode CurrentDisplayMode
        {
            get
            {
                try
                {
                    System.Drawing.Rectangle bounds = Screen.PrimaryScreen.Bounds;
                    if (bounds.Width > 0 && bounds.Height > 0)
                    {
                        return new DisplayMode(bounds.Width, bounds.Height);
                    }
                }
                catch (Exception)
                {
                }
                return new DisplayMode(1280, 720);
            }
        }
    }

    public class GraphicsDeviceCapabilities
    {
        /// <summary>
        /// Always 3.0, whatever the hardware, so shader profile checks always pass.
        /// </summary>
        public Version PixelShaderVersion { get { return new Version(3, 0); } }
        public Version VertexShaderVersion { get { return new Version(3, 0); } }
    }

    public class RenderState
    {
        public CullMode CullMode { get; set; }
        public FillMode FillMode { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public bool SeparateAlphaBlendEnabled { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public BlendFunction BlendFunction { get; set; }
        public Blend AlphaSourceBlend { get; set; }
        public Blend AlphaDestinationBlend { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class SamplerStateCollection
    {
        private readonly SamplerState[] m_states = new SamplerState[16];

        public SamplerState this[int index]
        {
            get { return m_states[index] ?? (m_states[index] = new SamplerState()); }
        }
    }

    public class VertexStream
    {
        private VertexBuffer m_source;

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            // Only the buffer is kept; the offset and stride are ignored.
            m_source = vb;
        }
    }

    public class VertexStreamCollection
    {
        private readonly VertexStream[] m_streams = new VertexStream[16];

        public VertexStream this[int index]
        {
            get { return m_streams[index] ?? (m_streams[index] = new VertexStream()); }
        }
    }

    public class GraphicsDevice : IDisposable
    {
        // Read by reflection (FlynTools.GetNativePtr) and handed to the native UI renderer: a small block stands for the device.
        private unsafe void* pComPtr;
        private IntPtr m_nativeBlock;
        private PresentationParameters m_presentationParameters;
        private readonly RenderState m_renderState = new RenderState();
        private readonly SamplerStateCollection m_samplerStates = new SamplerStateCollection();
        private readonly VertexStreamCollection m_vertices = new VertexStreamCollection();
        private readonly RenderTarget2D[] m_renderTargets = new RenderTarget2D[4];
        private VertexDeclaration m_vertexDeclaration;

        public unsafe GraphicsDevice(GraphicsAdapter adapter, DeviceType deviceType, IntPtr renderWindowHandle, PresentationParameters pp)
        {
            m_presentationParameters = pp ?? new PresentationParameters();
            // The 16 bytes are left uninitialised and hold no Direct3D device, where XNA's pComPtr
            // points to the device's COM interface.
            m_nativeBlock = Marshal.AllocHGlobal(16);
            pComPtr = m_nativeBlock.ToPointer();
        }

        /// <summary>
        /// These events are never raised in this stub, because the device is never lost or reset.
        /// </summary>
        public event EventHandler DeviceLost;
        public event EventHandler DeviceReset;
        public event EventHandler DeviceResetting;

        internal PresentationParameters PresentationParameters
        {
            get { return m_presentationParameters; }
        }

        public Viewport Viewport
        {
            get
            {
                Viewport vp = new Viewport();
                vp.Width = m_presentationParameters.BackBufferWidth;
                vp.Height = m_presentationParameters.BackBufferHeight;
                return vp;
            }
        }

        public DisplayMode DisplayMode
        {
            get { return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode; }
        }

        public GraphicsDeviceCapabilities GraphicsDeviceCapabilities
        {
            get { return new GraphicsDeviceCapabilities(); }
        }

        public RenderState RenderState { get { return m_renderState; } }
        public SamplerStateCollection SamplerStates { get { return m_samplerStates; } }
        public VertexStreamCollection Vertices { get { return m_vertices; } }

        public VertexDeclaration VertexDeclaration
        {
            get { return m_vertexDeclaration; }
            set { m_vertexDeclaration = value; }
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            m_renderTargets[renderTargetIndex] = renderTarget;
        }

        public void Clear(Color color)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

        public void Present()
        {
        }

        /// <summary>
        /// A second call does nothing, because the block pointer is cleared after the first one.
        /// </summary>
        public unsafe void Dispose()
        {
            if (m_nativeBlock != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_nativeBlock);
                m_nativeBlock = IntPtr.Zero;
                pComPtr = null;
            }
        }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    public class Texture2D : Texture
    {
        private int m_width;
        private int m_height;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public int Width { get { return m_width; } }
        public int Height { get { return m_height; } }

        public void SetData<T>(T[] data) where T : struct
        {
        }

        /// <summary>Reads only the image's size: from the PNG header, else through System.Drawing. A missing file throws.</summary>
        public static Texture2D FromFile(GraphicsDevice graphicsDevice, string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("The texture file was not found.", filename);
            }
            using (FileStream stream = File.OpenRead(filename))
            {
                return FromFile(graphicsDevice, stream);
            }
        }

        public static Texture2D FromFile(GraphicsDevice graphicsDevice, Stream textureStream)
        {
            byte[] header = new byte[24];
            long start = textureStream.CanSeek ? textureStream.Position : 0;
            int read = 0;
            int n;
            while (read < header.Length && (n = textureStream.Read(header, read, header.Length - read)) > 0)
            {
                read += n;
            }
            // This is the PNG signature followed by IHDR, whose width and height are big-endian at
            // bytes 16 and 20, so 00 00 03 20 reads as 800. On this path the stream is left 24
            // bytes past where it started.
            if (read == header.Length && header[0] == 0x89 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
            {
                return new Texture2D(graphicsDevice, ReadBigEndian(header, 16), ReadBigEndian(header, 20));
            }
            // Any other format goes to System.Drawing, which needs the header bytes already read:
            // a seekable stream is rewound, and any other stream is copied into memory after the
            // header.
            Stream imageStream = textureStream;
            if (textureStream.CanSeek)
            {
                textureStream.Position = start;
            }
            else
            {
                MemoryStream copy = new MemoryStream();
                copy.Write(header, 0, read);
                textureStream.CopyTo(copy);
                copy.Position = 0;
                imageStream = copy;
            }
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(imageStream, false, false))
            {
                return new Texture2D(graphicsDevice, image.Width, image.Height);
            }
        }

        /// <summary>Nothing is drawn, so the image written is blank, at the texture's size.</summary>
        public void Save(string filename, ImageFileFormat format)
        {
            // Bitmap rejects a zero size, so a 0x0 texture becomes 1x1. The format argument is not
            // read, and PNG is always written.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(Math.Max(1, m_width), Math.Max(1, m_height)))
            {
                bitmap.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }

    public class RenderTarget2D : Texture2D
    {
        private Texture2D m_texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
            // GetTexture gives this separate texture, made once at the same size, so it never
            // shows anything rendered to the target.
            m_texture = new Texture2D(graphicsDevice, width, height);
        }

        public Texture2D GetTexture()
        {
            return m_texture;
        }
    }

    public struct VertexElement
    {
    }

    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int elementCount, BufferUsage usage)
        {
        }

        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }

        public static int SizeInBytes
        {
            get { return 20; }
        }

        public static VertexElement[] VertexElements
        {
            // These are two default elements with no offsets, formats or usages, where XNA
            // describes the position and texture coordinate.
            get { return new VertexElement[2]; }
        }
    }
}
