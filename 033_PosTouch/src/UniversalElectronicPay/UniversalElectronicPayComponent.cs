/*
 * Checks for and reads the pay-config.json file in the OpenPay folder under the application path.
 * The file lists pay entries, each with a name, a path and a print file path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Newtonsoft.Json;

namespace PosTouch.UniversalElectronicPay
{
    [Serializable]
    class UniversalElectronicPayComponent
    {
        static string configPath = SysHelperBase.APPCURRPATH + @"OpenPay\pay-config.json";

        /// <summary>
        /// The existence check and the parsed configuration are both cached for the process on
        /// first use, so later changes to the file are not seen.
        /// </summary>
        static bool? isExist = null;

        static UniversalElectronicPayConfig payConfig = null;

        public static bool IsExist
        {
            get
            {
                if (isExist == null)
                {
                    isExist = File.Exists(configPath);
                }
                return isExist.Value;
            }
        }

        public static UniversalElectronicPayConfig PayConfig
        {
            get
            {
                if (payConfig == null)
                {
                    // Reads without consulting IsExist, so a missing file throws here; the text is
                    // decoded with Encoding.Default.
                    string dataTxt = File.ReadAllText(configPath, Encoding.Default);
                    payConfig = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<UniversalElectronicPayConfig>(dataTxt, null);
                }
                return payConfig;
            }
        }
    }

    [Serializable]
    public class UniversalElectronicPayConfig
    {
        [Serializable]
        public class Pay
        {
            public string name { get; set; }
            public string path { get; set; }
            public string printFilePath { get; set; }
        }

        /// <summary>
        /// One entry per element of the JSON pays array.
        /// </summary>
        public List<Pay> pays { get; set; }
    }
}
