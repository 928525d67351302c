namespace PeltaLin.ExtDeviceModule.ViewModels
{
    /// <summary>
    /// What was last done to a scale device record (ScaleDeviceSetting.Operate, stored as its number).
    /// </summary>
    public enum EntityOperateType
    {
        Add = 1,
        Update = 2,
        Delete = 3
    }
}
