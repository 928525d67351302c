/*
 * Keeps one lazily created shared instance that picks a printer SDK wrapper by SDK type, and
 * checks that the library that type needs exists in the application base directory; SDK stays null
 * until SetInitSDK runs.
 */
using System;
using System.IO;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class RFIDPrintProtocols
    {
        RFIDPrintSDKType SdkType;
        internal IRFIDPrinterSDK SDK;

        private static RFIDPrintProtocols current;

        public static RFIDPrintProtocols Current
        {
            get
            {
                if (current == null)
                {
                    current = new RFIDPrintProtocols();
                }
                return current;
            }
        }

        internal void SetInitSDK(RFIDPrintSDKType sdkType, int rfidVersion)
        {
            this.SdkType = sdkType;
            IRFIDPrinterSDK newsdk = null;
            if (sdkType == RFIDPrintSDKType.HPRT)
            {
                newsdk = new HPRTPrintSDK(rfidVersion);
            }
            else
            {
                // Any type other than HPRT sets SDK to null, replacing an earlier wrapper.
                newsdk = null;
            }
            this.SDK = newsdk;
        }

        public static bool IsExistSDKDllPath(RFIDPrintSDKType sdkType, out string dllFilePath)
        {
            string dllFileNm = "";
            dllFilePath = "";

            if (sdkType == RFIDPrintSDKType.HPRT)
            {
                dllFileNm = "ZPL_SDK.dll";
            }

            // Types with no known library name skip the file check and return true with an empty
            // path.
            if (!string.IsNullOrEmpty(dllFileNm))
            {
                // For example, base directory C:\App\ gives C:\App\ZPL_SDK.dll.
                dllFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllFileNm);
                return File.Exists(dllFilePath);
            }
            return true;
        }
    }
}
