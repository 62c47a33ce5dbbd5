/*
 * Wraps a pointer to a native Scaleform FSCommand handler and prints each command and argument
 * that reaches its virtual callback to the console. Subclasses can override NativeCallBack, and
 * m_delegate has the same signature as that callback. Disposal goes through Dispose(bool): the
 * finalizer passes false, and Dispose() passes true.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ScaleformNet
{
    public class GFXFSCommandHandler : IDisposable
{
    public unsafe Scaleform.GFx.FSCommandHandler * GetNativeFSCommandHandler ()
    {
        return (Scaleform.GFx.FSCommandHandler *) m_nativeFSCommandHandler;
    }

    public unsafe delegate void FSCommandHandlerDelegate (Scaleform.GFx.Movie * pmovie, sbyte * pcommand, sbyte * parg);

    unsafe protected CustomFSCommandHandler* m_nativeFSCommandHandler;

    protected FSCommandHandlerDelegate m_delegate;

    unsafe protected virtual void NativeCallBack(Scaleform.GFx.Movie* pmovie, sbyte* pcommand, sbyte* parg)
    {
        // Both pointers are read as null-terminated 8-bit strings and copied into managed strings
        // before logging.
        string strCommand = new string(pcommand);
        string strArgs = new string(parg);
        Console.WriteLine("FSCommand: [" + strCommand + "] Arg: [" + strArgs + "]");
    }

     [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
     {
    }
    ~GFXFSCommandHandler()
    {
        Dispose(false);
    }
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    }
}
