// Stand-in for SlimDX's DirectInput (SlimDX.DirectInput), written for this project from the game's
// calls; it is not the real library. No pads are ever attached.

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
        public Guid InstanceGuid { get; private set; }
    }

    public class DirectInput
    {
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            return new List<DeviceInstance>();
        }
    }

    public class Capabilities
    {
        public int ButtonCount { get; private set; }

        public int AxesCount { get; private set; }
    }

    public class Joystick
    {
        public Joystick(DirectInput directInput, Guid guid) { Capabilities = new Capabilities(); }

        public Capabilities Capabilities { get; private set; }
    }
}
