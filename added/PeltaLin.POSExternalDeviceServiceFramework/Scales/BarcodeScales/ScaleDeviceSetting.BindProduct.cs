namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    /// <summary>
    /// The scale transfer's "bind products" choice of a device (030 TransferScaleViewModel sets and reads it).
    /// </summary>
    public partial class ScaleDeviceSetting
    {
        public bool IsBindProduct { get; set; }
    }
}
