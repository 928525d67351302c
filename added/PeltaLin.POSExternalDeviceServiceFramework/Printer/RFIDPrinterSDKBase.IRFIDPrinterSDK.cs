namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public abstract partial class RFIDPrinterSDKBase
    {
        /// <summary>
        /// The built IRFIDPrinterSDK (PrintExecutorForRFID) sets up and prints a label without asking
        /// for the message; the message of these SDKs is kept as the current task error.
        /// </summary>
        bool IRFIDPrinterSDK.InitLabelHeader(float height, float width)
        {
            string errorMsg;
            bool result = InitLabelHeader(height, width, out errorMsg);
            if (!result) SetCurrentTaskError(errorMsg);
            return result;
        }

        bool IRFIDPrinterSDK.PrintLabel()
        {
            string msg;
            bool result = PrintLabel(out msg);
            if (!result) SetCurrentTaskError(msg);
            return result;
        }
    }
}
