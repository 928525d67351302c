/*
 * Describes one barcode scale: how to reach it, which categories it serves and the state of its
 * hotkey and PLU transfers. Assigning DeviceType also normalises the value and derives
 * DeviceTypeName and DeviceManufacturers from the enum's description attributes. Those two
 * properties have private setters, and the DeviceType setter is the only code here that writes
 * them.
 */
using System;
using System.Collections.Generic;

using PeltaLin.Infrastructure.Attributes;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    [Serializable]
    public partial class ScaleDeviceSetting
    {
        public string Uid { get; set; }

        public string Ip { get; set; }

        public int Port { get; set; }

        private BarcodeScaleDeviceType deviceType;
        public BarcodeScaleDeviceType DeviceType
        {
            get
            {
                return this.deviceType;
            }
            set
            {
                this.deviceType = value;
                var tempType = (int)this.deviceType;
                // Values from 1002 through 1009 are folded into one series, so assigning 1005
                // stores LS_LH_LP系列; 1001 and 1010 are kept as given.
                if (tempType <= 1009 && tempType > 1001)
                    this.deviceType = BarcodeScaleDeviceType.LS_LH_LP系列;

                // Reads the description attributes of the stored value, which may be the folded
                // one.
                var descriptions = this.deviceType.GetDescriptionAttributes();
                BarcodeScaleDeviceManufacturers manufacturers = BarcodeScaleDeviceManufacturers.None;
                // The first attribute whose Key parses as a manufacturer supplies both the display
                // name and the manufacturer. When none matches, both properties keep whatever they
                // held before.
                if (descriptions.TryGetValue<EnumDescriptionAttribute>(o => o.Key.TryEnumPrase<BarcodeScaleDeviceManufacturers>(out manufacturers), out var findDescriptions) && findDescriptions != null)
                {
                    this.DeviceTypeName = findDescriptions.Description;
                    this.DeviceManufacturers = manufacturers;
                }
                // Gives a fixed placeholder name only when no name has been set by this or any
                // earlier assignment.
                if (string.IsNullOrEmpty(this.DeviceTypeName))
                {
                    this.DeviceTypeName = "未设置设备类型";
                }
            }
        }

        public string DeviceTypeName { get; private set; }
        public BarcodeScaleDeviceManufacturers DeviceManufacturers { get; private set; }

        public string Remark { get; set; }

        public List<long> Categories { get; set; }
        public string CategoriesText { get; set; }

        public bool IsChecked { get; set; }

        public int Operate { get; set; }

        public string TransferState { get; set; }

        public DateTime? LastTransferHotkeyTime { get; set; }


        public DateTime? LastTransferPLUTime { get; set; }


        public bool IsAutoTransfer { get; set; }
        public string BarcodeType { get; set; }
        public string DeviceName { get; set; }

        public IntPtr Apphandle { get; set; }
    }
}
