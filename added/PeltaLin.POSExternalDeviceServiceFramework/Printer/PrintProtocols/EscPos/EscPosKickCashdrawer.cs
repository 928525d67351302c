/*
 * Turns a cash-drawer pulse into its ESC/POS bytes; both times are fixed when the command is
 * built.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// 开钱箱：向钱箱引脚 2 发送脉冲 (ESC p 0 t1 t2)，t1 为导通时间，t2 为断开时间（单位 2ms）
    /// </summary>
    public class EscPosKickCashdrawer : EscPosCommand
    {
        private readonly byte onTime;
        private readonly byte offTime;

        public EscPosKickCashdrawer(byte onTime, byte offTime)
        {
            this.onTime = onTime;
            this.offTime = offTime;
        }

        public override byte[] GetBytes()
        {
            // For example, (25, 250) yields ESC 'p' 0 25 250: 50 ms on, 500 ms off.
            return new byte[] { ESC, (byte)'p', 0x00, onTime, offTime };
        }
    }
}
