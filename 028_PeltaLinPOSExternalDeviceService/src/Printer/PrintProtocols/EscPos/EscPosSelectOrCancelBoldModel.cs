namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// Turns emphasised (bold) mode on or off with ESC E n.
    /// </summary>
    public class EscPosSelectOrCancelBoldModel : EscPosCommand
    {

        /// <summary>
        /// | 值 | ASCII | 十进制 | 十进制     | 内容
        /// +----+-------+--------+----------+------------+
        ///  | n  ! G   | 69    | 0,1,48,49 | 0、48为关闭 1、49为开启 |
        /// +----+-------+--------+----------+--------+---+
        /// | 27 | G     | 70     | 0 or 48   | 0关      | 48关 1、49为开启 |
        /// +----+-------+------- +-----------+--------+---+
        /// | 27 | G     | 69     | 0 or 48   | 0关      | 48关 1、49为开启 |
        /// +----+-------+--------+-----------+--------+--+
        /// </summary>
        public byte N { get; set; } = 0;

        /// <param name="n">| 值 | ASCII | 十进制 | 十进制     | 内容
        /// +----+-------+--------+----------+------------+
        ///  | n  ! G   | 69    | 0,1,48,49 | 0、48为关闭 1、49为开启</param>
        public EscPosSelectOrCancelBoldModel(byte n = 0)
        {
            this.N = n;
        }

        public override byte[] GetBytes()
        {
            // Only the lowest bit of n is used, so 1 or 49 turns bold on and 0 or 48 turns it off.
            return new byte[] { 0x1B, 0x45, this.N };
        }
    }
}
