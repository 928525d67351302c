namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 标签打印方向：PrintAdapterSettings.LabelDirection 的取值，打印时写入 TSPL 的 DIRECTION 指令。
    /// LabelDirection 缺省为 1；横向的标签机（设备路径含 "d31"）改用另一方向 0。
    /// </summary>
    public enum PrintDirectionEnum
    {
        Landscape = 0
    }
}
