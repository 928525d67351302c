/*
 * Forwards the print data carried by a host-client event to the container's
 * IBaseClientAction.Print, wrapped in a PrintReceiptRequestModel.
 */
using PeltaLin.Domain.Events;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static class HostPrintManager
    {
        public static void DoHostPrint(HostClientEventArgs hostClientEventArgs)
        {
            string msg = "";
            PrintReceiptRequestModel requestModel = new PrintReceiptRequestModel();
            // Only PrintData.Data is copied into the request.
            requestModel.ClientPrintData = hostClientEventArgs.PrintData.Data;
            var result = ObjectsContainer.GetObject<IBaseClientAction>(false).Print(requestModel, out msg);
        }
    }
}
