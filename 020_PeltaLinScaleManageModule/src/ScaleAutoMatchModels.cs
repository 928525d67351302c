/*
 * Plain data holders for automatically matching an electronic scale. A request holds a brand,
 * device type, port and baud rate. A progress record holds a position out of a total, plus two
 * texts. A result holds success and cancel flags, a message and a matched candidate. The item
 * classes pair a brand, device type or baud rate with a string value and a display text.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;

namespace PeltaLin.ScaleManageModule
{
    public class ScaleAutoMatchRequest
    {
        public ElectronicScaleDeviceBrand CurrentBrand { get; set; }
        public ElectronicScaleDeviceType CurrentType { get; set; }
        public string CurrentPort { get; set; }
        public int CurrentBaudRate { get; set; }
    }

    public class ScaleAutoMatchProgress
    {
        public int CurrentIndex { get; set; }
        public int TotalCount { get; set; }
        public string CurrentText { get; set; }
        public string StatusText { get; set; }
    }

    /// <summary>
    /// IsSuccess and IsCanceled are separate flags, so a reader has to check each one.
    /// </summary>
    public class ScaleAutoMatchResult
    {
        public bool IsSuccess { get; set; }
        public bool IsCanceled { get; set; }
        public string Message { get; set; }
        public ScaleAutoMatchCandidate Candidate { get; set; }
    }

    /// <summary>
    /// A candidate repeats the request's four settings, adds display texts for brand and type, and
    /// adds a decimal Weight.
    /// </summary>
    public class ScaleAutoMatchCandidate
    {
        public ElectronicScaleDeviceBrand Brand { get; set; }
        public ElectronicScaleDeviceType DeviceType { get; set; }
        public string Port { get; set; }
        public int BaudRate { get; set; }
        public string BrandText { get; set; }
        public string TypeText { get; set; }
        public decimal Weight { get; set; }
    }

    public class ScaleAutoMatchBrandItem
    {
        public ElectronicScaleDeviceBrand Brand { get; set; }
        public string Value { get; set; }
        public string DisplayText { get; set; }
    }

    public class ScaleAutoMatchTypeItem
    {
        public ElectronicScaleDeviceType DeviceType { get; set; }
        public string Value { get; set; }
        public string DisplayText { get; set; }
    }

    /// <summary>
    /// A baud rate is stored both as the string Value and as the int BaudRate.
    /// </summary>
    public class ScaleAutoMatchBaudRateItem
    {
        public string Value { get; set; }
        public string DisplayText { get; set; }
        public int BaudRate { get; set; }
    }

    /// <summary>
    /// Internal, and narrower than ScaleAutoMatchCandidate: only brand and device type with their
    /// texts, and no port, baud rate or weight.
    /// </summary>
    internal class ScaleMatchTypeCandidate
    {
        public ElectronicScaleDeviceBrand Brand { get; set; }
        public string BrandText { get; set; }
        public ElectronicScaleDeviceType DeviceType { get; set; }
        public string TypeText { get; set; }
    }
}
