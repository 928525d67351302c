/*
 * Describes a cloud printer by a type string, serial number and key, with two string constants for
 * type values.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class CloudPrinterAddress
    {
        public const string TYPE_Feie = "Feie";
        public const string TYPE_Xprinter = "Xprinter";
        public string Type { get; set; }
        public string Sn { get; set; }
        public string Key { get; set; }
    }
}
