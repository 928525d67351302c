/*
 * Reads system settings to decide which serial ports may be offered for printing and at what baud
 * rate, and writes data to a port. GetDeviceIds starts from the ports present on the machine. It
 * removes those configured for the payment device, the card device, the scale, the label printer
 * and the customer display. It keeps a remaining port only when the auto-send setting check passes
 * or the port is the configured ticket printer port.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;

    public class SerialPrinterHelper
    {
        /// <summary>
        /// Returns the label printer setting and, only when IsCusDisplay equals "0", the customer
        /// display port; otherwise that entry is an empty string, which matches no port name.
        /// </summary>
        private static string[] GetExecludeDeviceIds()
        {
            var setting = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            bool cusDisplay = setting.GetValue(SystemSettingKey.IsCusDisplay, "") == "0";
            string cusDisplayPort = "";
            if (cusDisplay)
            {
                cusDisplayPort = setting.GetValue(SystemSettingKey.CusDisplaySerialPort, "");
            }
            string labelUSB = setting.GetValue(SystemSettingKey.LabelPrinterUSB, "");
            return new[] { labelUSB, cusDisplayPort };
        }

        public static string[] GetDeviceIds()
        {
            bool IsLargeElectricScale = false;
            string[] strArray = GetExecludeDeviceIds();
            ISystemSettingRepository repository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // strA and str5 read the same scale setting, one lowercased and one as stored.
            string strA = repository.GetValue(SystemSettingKey.ElecScaleComBaudRate, "").ToLower();
            string value = repository.GetValue(SystemSettingKey.PayDeviceSerialPortName, "");
            repository.GetValue(SystemSettingKey.CusDisplaySerialPort, "");
            string str4 = repository.GetValue(SystemSettingKey.CardDevicePort, "");
            string str5 = repository.GetValue(SystemSettingKey.ElecScaleComBaudRate, "");
            string[] portNames = SerialPort.GetPortNames();

            string printTicketCom = repository.GetValue(SystemSettingKey.PrintTicketSerialPort, "");// 打印小票串口也弹出框
            
            List<string> list = new List<string>();
            // Port comparisons are case-insensitive, except the ticket port check, which compares
            // the stored value exactly.
            foreach (string str6 in portNames)
            {
                // 1. 排除支付设备串口
                if (string.IsNullOrEmpty(value) || !(str6.ToLower() == value.ToLower())) 
                {
                    // 2. 排除卡设备串口
                    if (string.IsNullOrEmpty(str4) || !(str6.ToLower() == str4.ToLower())) 
                    {
                        // 3. 小票打印机串口判断
                        if (repository.EqualsValue(SystemSettingKey.AutoSendSerialAndParallelData, "1", "1") || printTicketCom == str6) 
                        {
                            // 4. 大电子秤串口判断
                            if ((str5 == "-") || !str5.ToLower().StartsWith(str6.ToLower())) 
                            {
                                // Reset for each port. It becomes true when the lowercased scale
                                // setting begins with the port name or the port equals an excluded
                                // id; for example, a setting beginning "COM3" skips COM3. A scale
                                // value of "-" disables the prefix check.
                                IsLargeElectricScale = false;
                                // 5. 排除大电子秤串口及其他已占用的串口
                                if (strA.StartsWith(str6.ToLower())) 
                                {
                                    IsLargeElectricScale = true;
                                }
                                else
                                {
                                    foreach (string str7 in strArray)
                                    {
                                        if (str6.ToLower() == str7.ToLower())
                                        {
                                            IsLargeElectricScale = true;
                                            break;
                                        }
                                    }
                                }
                                if (!IsLargeElectricScale)
                                {
                                    list.Add(str6);
                                }
                            }
                        }
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Parses the stored value, and text that is not an integer gives 9600; for example, "abc"
        /// gives 9600, while "19200" gives 19200.
        /// </summary>
        public static Int32 GetDeviceBaudRate()
        {
            int value;
            if (!int.TryParse(ObjectsContainer
                .GetObject<ISystemSettingRepository>(false)
                .GetValue(SystemSettingKey.TicketPrinterSerialPortBaudRate,
                    "9600"),
                out value))
            {
                value = 9600;
            }
            return value;
        }

        /// <summary>
        /// Opens the port with 8 data bits, no parity and one stop bit, and a 2000 ms write
        /// timeout. Exceptions from opening or writing reach the caller after the port is closed,
        /// and a null data array throws NullReferenceException.
        /// </summary>
        public static void WriteData(String deviceId, Int32 baudRate, Byte[] data)
        {
            using (SerialPort port = new SerialPort(deviceId, baudRate, Parity.None, 8, StopBits.One))
            {
                try
                {
                    port.WriteTimeout = 2000;
                    port.Open();
                    port.Write(data, 0, data.Length);
                }
                finally
                {
                    port.Close();
                }
            }
        }
    }
}
