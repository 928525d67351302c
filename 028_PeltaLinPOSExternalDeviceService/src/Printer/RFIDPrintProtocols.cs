/*
 * Holds the process-wide choice of RFID printer SDK. SetInitSDK picks the implementation for a
 * type and stores it in SDK, which PrintExecutorForRFID reaches through Current. IsExistSDKDllPath
 * tells whether the native library that a type needs is present next to the application.
 */
using PeltaLin.Infrastructure.Enums;
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class RFIDPrintProtocols
    {
        private RFIDPrintSDKType SdkType;
        internal IRFIDPrinterSDK SDK;

        private static RFIDPrintProtocols current;
        public static RFIDPrintProtocols Current
        {
            get
            {
                // Created on first access with no locking; SDK stays null until SetInitSDK has
                // run.
                if (current == null)
                    current = new RFIDPrintProtocols();
                return current;
            }
        }

        /// <summary>
        /// 初始化打印SDK
        /// </summary>
        internal void SetInitSDK(RFIDPrintSDKType sdkType)
        {
            this.SdkType = sdkType;
            IRFIDPrinterSDK printerSDK;
            switch (sdkType)
            {
                case RFIDPrintSDKType.Posket:
                    printerSDK = new PosketPrintSDK();
                    break;
                case RFIDPrintSDKType.HPRT:
                    printerSDK = new HPRTPrintSDK();
                    break;
                // Any other type leaves SDK null.
                default:
                    printerSDK = null;
                    break;
            }
            this.SDK = printerSDK;
        }

        /// <summary>
        /// 判断SDK目录中是否存在必要的库文件
        /// </summary>
        public static bool IsExistSDKDllPath(RFIDPrintSDKType sdkType)
        {
            #region SDK文件判断
            var dllPath = "";
            switch (sdkType)
            {
                case RFIDPrintSDKType.Posket:
                    dllPath = PosketPrintSDK.DllPath;
                    break;
                case RFIDPrintSDKType.HPRT:
                    dllPath = "ZPL_SDK.dll";
                    break;
            }
            // True when the type has no library to check (an empty path); otherwise true only if
            // the file exists in the application base directory, e.g. the CDFPSK.dll name for
            // Posket.
            return string.IsNullOrEmpty(dllPath) || System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllPath));

            #endregion
        }

    }
}
