// Stand-in for SlimDX's DirectInput (SlimDX.DirectInput), written for this project from the game's
// calls; it is not the real library. The machine has no game controller: none is listed unless a test's
// own call attaches one (DirectInput.Attach); its joystick then reads the state last attached.

using System;
using System.Collections.Generic;

namespace SlimDX.DirectInput
{
    public enum DeviceClass
    {
        GameControl
    }

    public enum DeviceEnumerationFlags
    {
        AttachedOnly
    }

    public class DeviceInstance
    {
        internal DeviceInstance(Guid instanceGuid) { InstanceGuid = instanceGuid; }

        public Guid InstanceGuid { get; private set; }
    }

    public class DirectInput
    {
        private static readonly Guid s_attachedGuid = Guid.NewGuid();
        internal static JoystickState s_attached;

        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            List<DeviceInstance> devices = new List<DeviceInstance>();
            if (s_attached != null)
            {
                devices.Add(new DeviceInstance(s_attachedGuid));
            }
            return devices;
        }

        /// <summary>
        /// Not in SlimDX: a game controller with the state's buttons and two axes is attached and
        /// reports this state from now on (null: detached).
        /// </summary>
        public static void Attach(JoystickState state)
        {
            s_attached = state;
        }
    }

    public class Capabilities
    {
        internal Capabilities(int buttonCount, int axesCount)
        {
            ButtonCount = buttonCount;
            AxesCount = axesCount;
        }

        public int ButtonCount { get; private set; }

        public int AxesCount { get; private set; }
    }

    /// <summary>
    /// The axes run from 0 to 65535 (DirectInput's default range), Y downwards.
    /// </summary>
    public class JoystickState
    {
        private bool[] m_buttons;

        /// <summary>Not in SlimDX: a state with these axes and buttons (true: held).</summary>
        public JoystickState(int x, int y, params bool[] buttons)
        {
            X = x;
            Y = y;
            m_buttons = buttons;
        }

        public int X { get; private set; }

        public int Y { get; private set; }

        public bool[] GetButtons() { return (bool[])m_buttons.Clone(); }
    }

    public class Joystick
    {
        public Joystick(DirectInput directInput, Guid guid)
        {
            Capabilities = new Capabilities(DirectInput.s_attached == null ? 0 : DirectInput.s_attached.GetButtons().Length, 2);
        }

        public Capabilities Capabilities { get; private set; }

        /// <summary>The attached controller is always this application's and up to date.</summary>
        public void Acquire() { }

        public void Poll() { }

        public JoystickState GetCurrentState() { return DirectInput.s_attached; }
    }
}
