/*
 * Queues label content to USB label printers through UsbPrintWorkManager, which calls back into
 * SendByteData with the encoded bytes. When DeviceRegistryKey is set, each distinct key gets its
 * own queued job, provided a device path for the USB printer interface class is found. Without a
 * key, OldPrint queues a single job by DeviceName.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.P
{
    //USB标签打印机
    internal class USBTagPrinter : TagPrinter, IPrinter
    {
        private DoUsbPrintCallback callback;
        private static object syncstate = new object();

        internal USBTagPrinter(string deviceId, string content, bool isOpenBox, string deviceRegistryKey, string deviceFullPath)
        {
            DeviceName = deviceId;
            Content = content;
            IsOpenBox = isOpenBox;
            DeviceRegistryKey = deviceRegistryKey;
            // The callback is created once per instance and handed to every CheckAddWork call.
            callback = new DoUsbPrintCallback(SendByteData);
            DeviceFullPath = deviceFullPath;
        }

        private void SendByteData(IUsePrintArgs args, object state)
        {
            // state is the byte array passed to CheckAddWork, and it is written to the device
            // stream in one call.
            byte[] data = (byte[])state;
            args.Stream.Write(data, 0, data.Length);
        }

        public bool Print(SubmitAction logWrite = null)
        {
            bool result = false;
            if (string.IsNullOrEmpty(DeviceRegistryKey))  //老方式进行打印
            {
                return OldPrint(logWrite);
            }
            // When no device path is found for the USB printer interface class, nothing is queued
            // and false is returned.
            if (SetupAPINativeMethods.GetDevicePath(Guid.Empty, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.Usb_TPLPrinterHelper.UsbDeviceInterfaceClassGuid, null) == null)
            {
                return false;
            }
            byte[] data = System.Text.Encoding.Default.GetBytes(Content);
            // Keys are joined with %||%, and empty pieces and duplicates are dropped, so
            // "A%||%B%||%A" queues work for A and B once each.
            var keys = DeviceRegistryKey.Split(new[] { "%||%" }, StringSplitOptions.RemoveEmptyEntries).Distinct();
            //执行前的命令
            var deviceCmd = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false).GetValue(PeltaLin.Domain.Objects.SystemSettingKey.CashRegisterUSBDeviceCmd, "");
            var initCommand = new List<string>();
            if (!string.IsNullOrEmpty(deviceCmd))
            {
                initCommand.Add(deviceCmd.Replace("#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}", ""));
            }
            foreach (var key in keys)
            {
                // The result is true if any key's work is accepted, even when others are not.
                if (UsbPrintWorkManager.CheckAddWork(false, key, callback, data))
                {
                    result = true;
                }
            }
            return result;
        }

        public bool OldPrint(SubmitAction logWrite = null)
        {
            bool result = false;
            // An empty DeviceName returns false without queuing anything.
            if (!string.IsNullOrEmpty(DeviceName))
            {
                var deviceCmd = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false).GetValue(PeltaLin.Domain.Objects.SystemSettingKey.CashRegisterUSBDeviceCmd, "");
                var initCommand = new List<string>();
                if (!string.IsNullOrEmpty(deviceCmd))
                {
                    initCommand.Add(deviceCmd.Replace("#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}", ""));
                }
                result = UsbPrintWorkManager.CheckAddWork(false, DeviceName, callback, System.Text.Encoding.Default.GetBytes(Content));
            }
            return result;
        }

        public void OpenBox()
        {
        }
    }
}
