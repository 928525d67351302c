namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// NetworkPrint = 0 is the value of an unset field.
    /// </summary>
    public enum PrintModeEnum
    {
        //以网络打印方式打印
        NetworkPrint = 0,

        //云打印
        CloudPrint = 1,

        /// <summary>
        /// 驱动打印
        /// </summary>
        DrivePrint = 2,

        /// <summary>
        /// USB打印
        /// </summary>
        USBPrint = 3,
        PhysicalAddressPrint,
        Receipt,
    }
}
