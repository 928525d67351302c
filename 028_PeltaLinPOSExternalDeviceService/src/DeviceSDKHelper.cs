/*
 * Searches a fixed list of folders for native device libraries and appends those folders to the
 * process PATH, so that DllImport loads by bare name can find them. HasFile tests each folder for
 * a given file name. InitializeSdk builds the new PATH with AddDllPath and writes it once per
 * process, guarded by a static flag.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework
{
    public static class DeviceSDKHelper
    {



        public static readonly string ElectronicScaleDeviceSdkPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElectronicScaleDevice");


        public static readonly string BarcodeScaleDeviceSdkPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarcodeScaleDevice");

        public static readonly string CardReaderDeviceSdkPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CardReaderDevice");


        /// <summary>
        /// Folders are tested by HasFile and appended to PATH in this order: the three device
        /// folders, the fixed C: folders, the base directory, System32, then two nested folders.
        /// </summary>
        private static readonly string[] SDKPaths = new string[]
        {
            ElectronicScaleDeviceSdkPath,
            BarcodeScaleDeviceSdkPath,
            CardReaderDeviceSdkPath,
            @"C:\ElectronicScaleDevice\",
            @"C:\iSmartSystem\",
            AppDomain.CurrentDomain.BaseDirectory,
            @"C:\Windows\System32",
            System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"SRD-U100"),
            Path.Combine(BarcodeScaleDeviceSdkPath,"MTScaleAPI")
        };

        /// <summary>
        /// 检查文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool HasFile(string fileName)
        {
            return HasFile(SDKPaths, fileName);
        }
        /// <summary>
        /// 在多个sdk path 中找 filename
        /// </summary>
        /// <param name="sdkPaths"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        internal static bool HasFile(this string[] sdkPaths, string fileName)
        {
            // Returns true at the first folder that holds the file, and an empty array gives
            // false. Path.Combine returns fileName unchanged when it is already rooted, so an
            // absolute name is tested as given.
            foreach (var sdkPath in sdkPaths)
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(sdkPath, fileName)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Set only after PATH has been written. From then on every InitializeSdk call returns at
        /// once, even one given a different folder list.
        /// </summary>
        static bool isInitialized = false;

        public static void InitializeSdk()
        {
            InitializeSdk(SDKPaths);
        }

        public static void InitializeSdk(this string[] sdkPaths)
        {
            try
            {
                if (isInitialized) return;

                // PATH is edited as one local string and written back in a single
                // SetEnvironmentVariable call, which changes only this process's environment.
                var path = System.Environment.GetEnvironmentVariable("PATH");

                foreach (var dllPath in sdkPaths)
                {
                    AddDllPath(dllPath, ref path);
                }
                System.Environment.SetEnvironmentVariable("PATH", path);

                isInitialized = true;
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// A separator is appended whenever the value is non-empty and lacks a trailing one, even
        /// if dllPath is then skipped. PATH C:\A with C:\B becomes C:\A;C:\B, while C:\A;C:\B with
        /// C:\B becomes C:\A;C:\B; with a trailing separator.
        /// </summary>
        private static void AddDllPath(string dllPath, ref string pathVariable)
        {
            if (!string.IsNullOrEmpty(pathVariable)
                    && !pathVariable.EndsWith(Path.PathSeparator.ToString()))
            {
                pathVariable += Path.PathSeparator;
            }
            // Contains is a plain substring test, so a folder whose text already appears anywhere
            // in PATH, even inside a longer folder name, is not added again.
            if (string.IsNullOrEmpty(pathVariable)
                || !pathVariable.Contains(dllPath))
            {
                pathVariable += dllPath;
            }
        }
    }
}
