/*
 * Print command that adds no bytes to the output and only carries a wait time, 500 ms by default.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosWaitingData : IPrintProtocol
    {
        private static readonly byte[] EmptyData = new byte[0];
        public int WaitMilliseconds { get; set; } = 500;

        public byte[] GetBytes()
        {
            return EmptyData;
        }
    }
}
