/*
 * Reads system settings to decide which serial ports may be used as printers, and writes raw bytes
 * to a port. GetDeviceIds starts from the machine's port names and drops the ones reserved by
 * settings. GetDeviceBaudRate supplies the configured rate, with 9600 as the fallback. WriteData
 * opens, writes to and closes the port on each call.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public class SerialPrinterHelper
    {
        /// <summary>
        /// Returns two ids: the PeripheralPrinter setting and, only when NonFPC is "0", the
        /// FPC_DeviceId setting. An unset value comes back as an empty string.
        /// </summary>
        private static string[] GetExecludeDeviceIds()
        {
            var systemSetting = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            bool isLap = systemSetting.GetValue(SystemSettingKey.NonFPC, "") == "0";
            string frontPrinterDeviceId = "";
            if (isLap)
            {
                frontPrinterDeviceId = systemSetting.GetValue(SystemSettingKey.FPC_DeviceId, "");
            }
            string peripheralPrinter = systemSetting.GetValue(SystemSettingKey.PeripheralPrinter, "");
            return new[] { peripheralPrinter, frontPrinterDeviceId };
        }

        /// <summary>
        /// Filters SerialPort.GetPortNames in order. Each check below either skips the port or lets
        /// it through to the final exclusion list.
        /// </summary>
        public static string[] GetDeviceIds()
        {
            var execludeDevices = GetExecludeDeviceIds();
            var systemSetting = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            string provierPort = systemSetting.GetValue(SystemSettingKey.ProviderPort, "").ToLower();
            string printer2 = systemSetting.GetValue(SystemSettingKey.Printer2, "");
            string frontPrinterDeviceId = systemSetting.GetValue(SystemSettingKey.FPC_DeviceId, "");
            string lpPrinter = systemSetting.GetValue(SystemSettingKey.LPPrinter, "");
            string cPrinter = systemSetting.GetValue(SystemSettingKey.ProviderPort, "");

            string[] items = SerialPort.GetPortNames();
            string defaultPrinter = systemSetting.GetValue(SystemSettingKey.DefaultPrinter, "");
            List<string> result = new List<string>();
            foreach (var item in items)
            {
                bool contains = false;
                // When the EnablePortPrinter check against "1" fails, only the port whose name
                // equals DefaultPrinter exactly (case-sensitive) can pass, and every other port is
                // skipped.
                if (!systemSetting.EqualsValue(SystemSettingKey.EnablePortPrinter, "1", "1"))
                {
                    if (defaultPrinter != item)
                        continue;
                }
                if (!string.IsNullOrEmpty(printer2) && item.ToLower() == printer2.ToLower())
                {//排除键盘式打印机
                    continue;
                }
                if (!string.IsNullOrEmpty(lpPrinter) && item.ToLower() == lpPrinter.ToLower())
                {//排除本地式打印机
                    continue;
                }
                // A case-insensitive prefix match against ProviderPort, which the value "-"
                // switches off. For example, "com10" starts with "com1", so ProviderPort "COM10"
                // excludes both COM1 and COM10.
                if (cPrinter != "-" && cPrinter.ToLower().StartsWith(item.ToLower()))
                {//排除钱箱使用的串口打印机
                    continue;
                }
                // provierPort was lowered once above. A match here sets contains, which leaves the
                // port out of the result.
                if (provierPort.StartsWith(item.ToLower()))
                {
                    contains = true;
                    break;
                }
                // The remaining ports are compared case-insensitively against the peripheral and
                // front-printer ids.
                foreach (var e in execludeDevices)
                {
                    if (item.ToLower() == e.ToLower())
                    {
                        contains = true;
                        break;
                    }
                }
                if (!contains) result.Add(item);
            }
            return result.ToArray();
        }

        public static int GetDeviceBaudRate()
        {
            var systemSetting = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // A missing setting yields the default "9600", and a non-numeric value also falls back
            // to 9600, so the result is always a parsed integer.
            string strBaudRate = systemSetting.GetValue(SystemSettingKey.DefaultBaudRate, "9600");
            int baudRate;
            if (!int.TryParse(strBaudRate, out baudRate))
            {
                baudRate = 9600;
            }
            return baudRate;
        }

        /// <summary>
        /// 将字节数据发送到指定串口。
        /// </summary>
        /// <param name="deviceId">指定的串口ID。</param>
        /// <param name="data">要写入的字节数据。</param>
        public static void WriteData(string deviceId, int baudRate, byte[] data)
        {
            // The frame is fixed at 8 data bits, no parity and one stop bit. Only the port name
            // and baud rate vary.
            using (SerialPort serialPort = new SerialPort(deviceId, baudRate, Parity.None, 8, StopBits.One))
            {//设置为2秒发送超时
                try
                {
                    // The timeout is set before Write. A write that cannot finish in 2000 ms
                    // throws, and the exception reaches the caller after the port has been closed.
                    serialPort.WriteTimeout = 2000;
                    serialPort.Open();
                    // The port is opened on each call and closed in finally, so it is not held
                    // between print jobs.
                    serialPort.Write(data, 0, data.Length);
                }
                finally
                {
                    serialPort.Close();
                }
            }
        }
    }
}
