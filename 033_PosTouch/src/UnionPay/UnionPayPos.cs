/*
 * Wraps the bankall entry point of a posinf.dll library for two device setups and reports whether
 * each is installed. GmcComponent falls back to GmcCBCComponent for payments and, for its presence
 * check, also to the JLPay device. GmcTKComponent only checks its own library file.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.Domain;
using PosTouch.P;
using PeltaLin.Infrastructure;

namespace PosTouch.UnionPay
{
    /// <summary>
    /// 银联程序接口
    /// </summary>
    [Serializable]
    class GmcComponent
    {
        /// <summary>
        /// Resolved from the fixed path on first call; calling it with the library absent throws,
        /// which is why Payment checks the file first.
        /// </summary>
        [DllImport(componentPath)]
        public static extern int bankall(string req, System.Text.StringBuilder res);

        private const string componentPath = @"C:\gmc\posinf.dll";

        /// <summary>
        /// Caches the first result of the library-file and GmcCBCComponent check for the life of
        /// the process.
        /// </summary>
        private static bool? isExist = null;

        public static bool IsExist
        {
            get
            {
                if (isExist == null)
                {
                    isExist = File.Exists(componentPath);
                    if (isExist == null || !isExist.Value)
                    {
                        isExist = GmcCBCComponent.IsExist;
                    }
                }

                // A negative cached result is not final: JLPayDevice.IsExist is asked again on
                // every read.
                if (!isExist.Value)
                {
                    return JLPayDevice.IsExist;
                }

                return isExist.Value;
            }
        }

        public static int Payment(string posId,//机器第一次输入的id
           string operId,
           string transType,
           string amount,
           string oldDate,
           string oldRefNo,
           string oldTraceNo,
           string lrc,
           string req,
           System.Text.StringBuilder res)
        {
            // Unlike IsExist, the file is checked on every call. With neither the library nor the
            // fallback present, -1 is returned and res is left untouched.
            if (File.Exists(componentPath))
            {
                return bankall(req, res);
            }
            else if (GmcCBCComponent.IsExist)
            {
                return GmcCBCComponent.Payment(posId, operId, transType, amount, oldDate, oldRefNo, oldTraceNo, lrc, res);
            }
            else
            {
                return -1;
            }

        }
    }

    [Serializable]
    class GmcTKComponent
    {
        [DllImport(componentPath)]
        public static extern int bankall(string req, System.Text.StringBuilder res);

        private const string componentPath = @"C:\gmc_tk\posinf.dll";

        /// <summary>
        /// Set on the first read of IsExist and never refreshed.
        /// </summary>
        private static bool? isExist = null;

        public static bool IsExist
        {
            get
            {
                if (isExist == null)
                {
                    isExist = File.Exists(componentPath);
                }
                return isExist.Value;
            }
        }
    }
}
