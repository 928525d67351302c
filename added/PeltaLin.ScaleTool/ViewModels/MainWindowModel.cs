using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using System;

namespace PeltaLin.ScaleTool.ViewModels
{
    /// <summary>
    /// The main window's shared state: the window handle and the refresh callback of the task
    /// list that is open (null when none is).
    /// </summary>
    public class MainWindowModel : Bindable
    {
        public static MainWindowModel Current { get; } = new MainWindowModel();

        public IntPtr Apphandle { get; set; }

        public Action<ScaleToolDeviceSetting> RefreshTaskAction { get; set; }
    }
}
