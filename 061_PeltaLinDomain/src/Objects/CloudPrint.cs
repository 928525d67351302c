/*
 * Holds one cloud printer's settings and converts them into a device-framework address by exact
 * match on Name against the two name constants. Any other name yields no address.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CloudPrint
    {
        public const string NAME_Feie = "飞鹅打印机";
        public const string NAME_Xprinter = "芯烨打印机";
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 打印机编号
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 打印机密钥
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 打印机备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 芯烨:卡号
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 转换为云打印机地址
        /// </summary>
        /// <returns></returns>
        public CloudPrinterAddress ToAddress()
        {
            CloudPrinterAddress address = null;

            // The comparison is exact and case-sensitive. Only a Name equal to NAME_Feie takes
            // this branch, and the address carries both SN and Key.
            if (Name == NAME_Feie)
            {
                address = new CloudPrinterAddress();
                address.Type = "Feie";
                address.Sn = SN;
                address.Key = Key;
            }
            else if (Name == NAME_Xprinter)
            {
                // The NAME_Xprinter branch copies SN only; Key and CardNo are not put on the
                // address.
                address = new CloudPrinterAddress();
                address.Type = "Xprinter";
                address.Sn = SN;
            }
            // The result is null when Name matches neither constant, including a null Name, so
            // callers must check before use.
            return address;
        }
    }
}
