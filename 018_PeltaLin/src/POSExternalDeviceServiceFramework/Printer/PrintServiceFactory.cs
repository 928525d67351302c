/*
 * Creates a new PrintService; every instance shares the same static executor table.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintServiceFactory
    {
        public static IPrintService Create()
        {
            return new PrintService();
        }
    }
}
