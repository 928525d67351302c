/*
 * Wraps a prebuilt byte array as a print protocol and hands back that same array from GetBytes.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public class GeneralCommand : IPrintProtocol
    {
        // the literal command
        private byte[] datas;

        public GeneralCommand(byte[] datas)
        {
            this.datas = datas;
        }

        public byte[] GetBytes()
        {
            return datas;
        }
    }
}
