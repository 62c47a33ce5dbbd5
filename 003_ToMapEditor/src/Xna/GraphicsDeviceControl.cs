using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Xna
{
    /// <summary>
    /// The editor's render area: owns the graphics device and feeds the XNA keyboard and mouse.
    /// </summary>
    public class GraphicsDeviceControl : Control
    {
        private GraphicsDevice m_device;

        public GraphicsDeviceControl()
        {
            Microsoft.Xna.Framework.Input.Keyboard.AttachTo(this);
            Microsoft.Xna.Framework.Input.Mouse.AttachTo(this);
        }

        /// <summary>
        /// Created on first use, on this control's window.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                if (m_device == null)
                    m_device = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, Handle, new PresentationParameters());
                return m_device;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Keys reach the editor only while the render area has the focus.
            Focus();
            base.OnMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_device != null)
                m_device.Dispose();
            base.Dispose(disposing);
        }
    }
}
