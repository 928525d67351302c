/*
 * Wraps a ready-made byte array as a print command; GetBytes hands back the same array instance
 * the constructor received.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public class GeneralCommand : IPrintProtocol
    {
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
