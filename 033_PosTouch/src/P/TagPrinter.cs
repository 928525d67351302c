/*
 * Base class for label printers that holds the shared address, device and content state and sends
 * each print to the network printer plus one local transport. DoPrint normalizes line endings and
 * sends through NetTagPrinter, then through SerialTagPrinter when SerialDevicePort is set, and
 * otherwise through TsplUSBTagPrinter or USBTagPrinter depending on TsplUSBTagPrinter.EnableCall.
 * DoOpenBox calls OpenBox on several receipt printer types in turn. MutilLineText builds
 * multi-line remark commands sized from the configured label paper width.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace PosTouch.P
{
    internal class TagPrinter
    {
        private string ipAddress;
        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }
        private string deviceName;
        internal string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }
        private string deviceRegistryKey;
        internal string DeviceRegistryKey
        {
            get { return deviceRegistryKey; }
            set { deviceRegistryKey = value; }
        }

        /// <summary>
        /// 串口标签打印机
        /// </summary>
        public string SerialDevicePort { get; set; }

        private string deviceFullPath;
        internal string DeviceFullPath
        {
            get { return deviceFullPath; }
            set { deviceFullPath = value; }
        }
        private string content;
        internal string Content
        {
            get { return content; }
            set { content = value; }
        }

        private bool isOpenBox;
        internal bool IsOpenBox
        {
            get { return isOpenBox; }
            set { isOpenBox = value; }
        }

        internal bool DoPrint()
        {
            // In test mode the raw content is also logged, and printing still goes ahead.
            if (PosClientContext.UseTestMode)
            {
                LoggerFactory.GetLogger().Info(this.Content);
            }

            //约定全部以\r\n换行，以支持标签打印机打印及其他打印机
            this.Content = Regex.Replace(this.Content, @"\r(?!\n)|(?!\r)\n|\r\n", "\r\n");

            // By this point each lone \r and lone \n has become \r\n, so "a\rb\nc" becomes
            // "a\r\nb\r\nc", and every printer below receives the normalized Content.
            NetTagPrinter netPrinter = new NetTagPrinter(this.IpAddress, this.Content, this.IsOpenBox);

            // 网口标签打印机
            var result = netPrinter.Print();

            //串口标签打印机
            IPrinter printDevice;
            // One local device is tried in addition to the network one. Its Print result is
            // discarded, and the method returns only the network result, which is true whenever
            // IpAddress is empty.
            if (!string.IsNullOrEmpty(this.SerialDevicePort))
            {
                printDevice = new SerialTagPrinter(this.SerialDevicePort, this.Content, this.IsOpenBox);
            }
            else
            {
                if (TsplUSBTagPrinter.EnableCall) //标签打印机那边启用新的TSPL USB接口打印
                {
                    printDevice = new TsplUSBTagPrinter(this.DeviceName, this.Content, this.IsOpenBox);
                }
                else
                {
                    printDevice = new USBTagPrinter(this.DeviceName, this.Content, this.IsOpenBox, this.DeviceRegistryKey, this.DeviceFullPath);
                }
            }
            printDevice.Print();

            return result;
        }

        internal void DoOpenBox()
        {
            new NetPrinter(this.DeviceName).OpenBox();
            var sysRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);

            string deviceName = sysRepository.GetValue(SystemSettingKey.CashRegisterUSBDeviceName, "");
            new USBPrinter(new string[] { deviceName }).OpenBox();

            string devicePort = "";
            var isUsePort = sysRepository.GetValue(SystemSettingKey.CashRegisterConnectType, "");
            // Only connect type "0" reads the configured port; any other value passes an empty
            // port name to SerialPrinter.
            if (isUsePort == "0")
                devicePort = sysRepository.GetValue(SystemSettingKey.CashRegisterPort, "");
            
            new SerialPrinter(new string[] { devicePort }).OpenBox();
            new ParallelPrinter().OpenBox();
        }

        /// <summary>
        /// Returns TEXT command lines for a remark and advances the ref startLine by 25 per line,
        /// so the caller can place later commands below the remark.
        /// </summary>
        internal static string MutilLineText(string value, ref int startLine)
        {
            string result = "";
            if (!String.IsNullOrEmpty(value))
            {
                var printerPaperSize = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false).GetValue(SystemSettingKey.LablePagerSize, "");
                if (!string.IsNullOrEmpty(printerPaperSize))
                {
                    try
                    {
                        //  读取标签宽度
                        Regex rg = new Regex("[\\d]+");
                        // The first run of digits in the paper size setting is taken as the width,
                        // so "40*30" gives 40; a setting with no digits throws, the exception is
                        // swallowed below, and an empty string is returned.
                        int paperWidth = Convert.ToInt32(rg.Matches(printerPaperSize)[0].Value);

                        //备注信息
                        if (paperWidth > 4)
                        {
                            // A width of 40 gives (40 - 4) / 2 = 18 as the line limit passed to
                            // StringHelper.SubStrToArray; widths of 4 or less produce no output.
                            int maxLineLength = (paperWidth - 4) / 2;
                            List<string> lines = StringHelper.SubStrToArray(value, maxLineLength);
                            for (int j = 0; j < lines.Count; j++)
                            {
                                // Each line is drawn at x 10 and the current startLine. The first
                                // line carries the 备注: label and later lines carry spaces in its
                                // place, so two lines add 50 to startLine.
                                result += "TEXT 10," + startLine + ",\"TSS24.BF2\",0,1,1,\"" + (j == 0 ? "备注:" : "     ") + lines[j] + "\"\n";
                                startLine += 25;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Win32 CreateFile and WriteFile imports made available to derived printers; WriteFile
        /// takes its handle as an int and an OVERLAPPED by ref.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true, ThrowOnUnmappableChar = true)]
        protected static extern IntPtr CreateFile(string FileName, uint DesiredAccess, uint ShareMode, uint SecurityAttributes, uint CreationDisposition, uint FlagsAndAttributes, int hTemplateFile);
        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true, ThrowOnUnmappableChar = true)]
        protected static extern bool WriteFile(int hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, ref OVERLAPPED lpOverlapped);

        /// <summary>
        /// Sequential layout keeps the fields in declaration order for marshaling to WriteFile.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        protected struct OVERLAPPED
        {
            private int Internal;
            private int InternalHigh;
            private int Offset;
            private int OffSetHigh;
            private int hEvent;
        }
    }
}
