/*
 * Emits Padding copies of the byte 0x09 as one command.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    internal class EscPosTableCol : EscPosCommand
    {
        /// <summary>
        /// 每列字分隔符的数量
        /// </summary>
        private int padding;
        public int Padding
        {
            get { return padding; }
            set { padding = value; }
        }

        public override byte[] GetBytes()
        {
            // A Padding of 0 gives an empty array, and a negative value makes this allocation
            // throw OverflowException.
            byte[] cmds = new byte[this.padding];
            for (int i = 0; i < this.padding; i++)
            {
                cmds[i] = 0x09;
            }

            return cmds;

        }
    }

}
