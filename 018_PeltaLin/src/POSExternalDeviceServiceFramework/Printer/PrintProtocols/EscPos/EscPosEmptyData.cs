/*
 * A protocol item with a zero-length payload that only reports state. IsMainDataSent comes from
 * the constructor and IsSuccessReceived is always false. Every instance returns the same shared
 * empty array.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosEmptyData : IPrintProtocol, IPrintMainDataProtocol
    {
        private static readonly byte[] EmptyData = new byte[] {};

        private bool isMainDataSent;

        public EscPosEmptyData(bool isMainDataSent)
        {
            this.isMainDataSent = isMainDataSent;
        }

        public bool IsMainDataSent
        {
            get 
            {
                return isMainDataSent;
            }
        }

        public bool IsSuccessReceived
        {
            get
            {
                return false;
            }
        }

        public byte[] GetBytes()
        {
            return EmptyData;
        }
    }
}
