/*
 * Passes fscommand calls from native movies to managed subscribers as the movie's wrapper and two
 * managed strings.
 */
namespace ScaleformNet
{
    /// <summary>
    /// FSCommand handler that raises OnCommand with the wrapper of the movie that sent the command.
    /// </summary>
    public class GFXFSCommandHandlerEx : GFXFSCommandHandler
    {
        public delegate void FSCommandHandlerDelegateEx(GFXInstance instance, string command, string arg);

        public event FSCommandHandlerDelegateEx OnCommand;

        public unsafe GFXFSCommandHandlerEx()
        {
            m_delegate = new FSCommandHandlerDelegate(NativeCallBack);
            m_nativeFSCommandHandler = CustomFSCommandHandler.Create(m_delegate);
        }

        protected override unsafe void NativeCallBack(Scaleform.GFx.Movie* pmovie, sbyte* pcommand, sbyte* parg)
        {
            // Copying the event to a local keeps the null check and the call on the same
            // subscriber list; with no subscriber the command is dropped.
            FSCommandHandlerDelegateEx handler = OnCommand;
            if (handler != null)
                handler(GFXInstance.GetInstanceFromMovie(pmovie), new string(pcommand), new string(parg));
        }
    }
}
