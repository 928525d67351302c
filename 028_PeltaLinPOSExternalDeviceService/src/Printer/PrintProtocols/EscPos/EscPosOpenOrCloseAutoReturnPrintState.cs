/*
 * Holds one byte N and sends it after GS a (1D 61) as a three-byte command. The constructor
 * default of 0 matches the property default. Per the table, bit 0 of N is the paper-sensor flag.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosOpenOrCloseAutoReturnPrintState : EscPosCommand
    {
        /// <summary>
        /// 允许自动返回的项目功能
        /// | 位及功能       | 值  |
        /// | 0   | 打印纸传感器  | 0X01 |
        /// | 1-7 | 未定义        |      |
        /// 置1 打印机按照n的设定值自动发送打印机状态到计算机
        /// 置0 打印机按照n的设定值停止自动发送打印机状态到计算机
        /// </summary>
        public byte N { get; set; } = 0;

        public EscPosOpenOrCloseAutoReturnPrintState(byte n = 0)
        {
            this.N = n;
        }

        public override byte[] GetBytes()
        {
            return new byte[] { 0x1D, 0x61, this.N };
        }
    }
}
