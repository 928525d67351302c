/*
 * Print contract for receipts; Print and CommonPrint each take their own request model and return
 * a bool together with a message in msg.
 */
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Services
{
    public interface IBaseClientAction
    {
        bool Print(PrintReceiptRequestModel printReceiptRequestModel, out string msg);
        bool CommonPrint(PrintReceiptCommonRequestModel printReceiptCommonRequestModel, out string msg);
    }
}
