/*
 * Pairs one of five enum type values with an address string.
 */
using System;

namespace PeltaLin.Model
{
    public enum PrintorType
    {
        Drive, Net,Label, Serial, USB
    }
    public class PrintSettingModel
    {
        /// <summary>
        /// If never set, this is Drive, the enum's zero value.
        /// </summary>
        public PrintorType Type { get; set; }
        public string Address { get; set; }
    }
}
