using System.Collections.Generic;

namespace ScaleformNet
{
    /// <summary>
    /// ExternalInterface handler that raises OnExternalInterface with the wrapper of the calling movie.
    /// The arguments belong to the movie, so their wrappers never delete them.
    /// </summary>
    public class GFXExternalInterfaceEx : GFXExternalInterface
    {
        public delegate void ExternalInterfaceDelegateEx(GFXInstance instance, string methodName, List<GFXValue> args);

        public event ExternalInterfaceDelegateEx OnExternalInterface;

        public unsafe GFXExternalInterfaceEx()
        {
            m_delegate = new ExternalInterfaceDelegate(NativeCallBack);
            m_nativeExternalInterface = CustomExternalInterface.Create(m_delegate);
        }

        private unsafe void NativeCallBack(Scaleform.GFx.Movie* pmovieView, sbyte* methodName, Scaleform.GFx.Value* args, uint argsCount)
        {
            ExternalInterfaceDelegateEx handler = OnExternalInterface;
            if (handler == null)
                return;
            List<GFXValue> values = new List<GFXValue>();
            for (uint i = 0; i < argsCount; i++)
                values.Add(new GFXValue(args + i));
            handler(GFXInstance.GetInstanceFromMovie(pmovieView), new string(methodName), values);
        }
    }
}
