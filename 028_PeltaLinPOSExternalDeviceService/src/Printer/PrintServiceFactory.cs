/*
 * Hands out a new PrintService; executors stay shared because PrintService keeps them in a static
 * map.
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
