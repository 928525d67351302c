using System.Windows.Forms;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// The product request (requisition) template page's entry to the back office: the signed-in
    /// address of a back-office page (CloudTransferH5Helper opens the cloud stock-in and transfer
    /// order pages with it). Held in no part; written from its callers, as GoToProductSortH5Page
    /// gets its address.
    /// </summary>
    internal class SelectProductRequestTemplatePage
    {
        private static SelectProductRequestTemplatePage current;

        public static SelectProductRequestTemplatePage Current
        {
            get
            {
                if (current == null)
                {
                    current = new SelectProductRequestTemplatePage();
                }
                return current;
            }
        }

        /// <summary>
        /// Signs in to the back office for returnUrl; false (after telling the cashier why) when it fails.
        /// </summary>
        public bool GetAddress(string returnUrl, out string address)
        {
            string msg;
            string add = "";
            bool result = WaitingWorkerThread.Lock("提示", "正在登录，请稍后！", () =>
            {
                ISystemServices systemServices = ObjectsContainer.GetObject<ISystemServices>();
                if (!systemServices.GotoManageSiteWithoutOpenBrowser(out msg, out add, returnUrl))
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return false;
                }
                return true;
            });
            address = add;
            return result;
        }
    }
}
