/*
 * Declares COM interop views of the DirectShow graph control and event interfaces. Every method
 * carries PreserveSig, so each call returns its HRESULT as an int instead of throwing, and callers
 * must test it themselves; a negative value means failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PeltaLin.Infrastructure.Media.DirectShow
{
    /// <summary>
    /// The Guid must equal the interface IID and the methods must stay in vtable order; reordering
    /// or inserting members would make calls land on the wrong native function.
    /// </summary>
    [ComImport, Guid("56A868B1-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IMediaControl
    {
        [PreserveSig]
        int Run();
        [PreserveSig]
        int Pause();
        [PreserveSig]
        int Stop();
        [PreserveSig]
        int GetState(int timeout, out int filterState);
        [PreserveSig]
        int RenderFile(string fileName);
        [PreserveSig]
        int AddSourceFilter([In] string fileName, [MarshalAs(UnmanagedType.IDispatch)] out object filterInfo);
        [PreserveSig]
        int get_FilterCollection([MarshalAs(UnmanagedType.IDispatch)] out object collection);
        [PreserveSig]
        int get_RegFilterCollection([MarshalAs(UnmanagedType.IDispatch)] out object collection);
        [PreserveSig]
        int StopWhenReady();
    }

    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the runtime's unmanaged-code permission demand on calls
    /// through this interface.
    /// </summary>
    [ComImport, Guid("56a868b6-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsDual), SuppressUnmanagedCodeSecurity]
    public interface IMediaEvent
    {
        [PreserveSig]
        int GetEventHandle(out IntPtr hEvent);
        [PreserveSig]
        int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, [In] int msTimeout);
        [PreserveSig]
        int WaitForCompletion([In] int msTimeout, out EventCode pEvCode);
        [PreserveSig]
        int CancelDefaultHandling([In] EventCode lEvCode);
        [PreserveSig]
        int RestoreDefaultHandling([In] EventCode lEvCode);
        [PreserveSig]
        int FreeEventParams([In] EventCode lEvCode, [In] IntPtr lParam1, [In] IntPtr lParam2);
    }
}
