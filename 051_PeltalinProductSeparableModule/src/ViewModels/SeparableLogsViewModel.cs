/*
 * Loads the split history for the log screen. InitData queries IProductSeperateServices behind a
 * waiting overlay and turns each log into a SeparableLogsItemViewModel, resolving the cashier and
 * the source product for display. Each row keeps its raw item list, so ShowDetailCommand can hand
 * the row to ViewController, whose detail view resolves those items.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PosTouch;
using PeltaLin;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    //查询分割记录
    public class SeparableLogsViewModel : Bindable
    {
        public SeparableLogsViewModel()
        {
            this.InitData();
        }

        public List<SeparableLogsItemViewModel> SeparableLogItems { get; set; }

        private void InitData()
        {
            WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在获取分割记录，请稍后...", "Peltalin.ProductSeparableModule"), () =>
            {
                string message = "";
                var service = InstanceFactory.Current.GetInstance<IProductSeperateServices>();
                var cashierRepository = InstanceFactory.GetObject<ICashierRepository>();
                var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
                // The query has no filter or paging arguments set here. When no result comes back,
                // an empty list is kept and message, set only when the query failed, is shown.
                var items = service.QueryProductSeparateLogs(null, 0, 0, out message);
                if (items == null)
                {
                    this.SeparableLogItems = new List<SeparableLogsItemViewModel>();
                    if (!string.IsNullOrEmpty(message))
                    {
                        System.Windows.MessageBox.Show(message);
                    }
                    return false;
                }
                List<SeparableLogsItemViewModel> itemViewModels = new List<SeparableLogsItemViewModel>();

                // Caches the last cashier looked up, so consecutive logs by the same cashier reuse
                // it and a change of cashier triggers a new lookup. The test for 0 forces the
                // first lookup, and logs whose cashier uid is 0 are looked up every time.
                long cashierUid = 0;
                Cashier cashier = null;
                foreach (var item in items)
                {
                    if (cashierUid == 0 || cashierUid != item.cashierUid)
                    {
                        cashier = cashierRepository.GetCashier(item.cashierUid);
                        cashierUid = item.cashierUid;
                    }

                    SeparableLogsItemViewModel viewModel = new SeparableLogsItemViewModel(item.logItemList);
                    // In a custom format string, "/" stands for the culture's date separator, so
                    // on cultures that use "-" the Replace restores "/".
                    viewModel.SeperateDatatime = item.seperateDatatime.ToString("yyyy/MM/dd HH:mm:ss").Replace("-", "/");

                    // When the cashier is not found, CashierString stays null for this row.
                    if (cashier != null)
                    {
                        viewModel.CashierString = cashier.Name + " " + cashier.JobNumber;
                    }

                    viewModel.UseQuantity = item.useQuantity;
                    /*成本*/
                    viewModel.TotalBuyPrice = item.totalBuyPrice;
                    var product = productRepository.GetProductByUId(item.productUid);
                    // A missing source product leaves the row with its quantity and cost but no
                    // name, unit or image path.
                    if (product != null)
                    {
                        viewModel.productName = product.name;
                        viewModel.BaseUnitName = product.baseUnitName;
                        viewModel.ImageSourcePath = product.path;
                    }

                    itemViewModels.Add(viewModel);
                }

                this.SeparableLogItems = new List<SeparableLogsItemViewModel>(itemViewModels);
                return true;
            });
        }
    }

    /// <summary>
    /// Plain data holder that raises no change notifications, so its values only reach the view if
    /// they are set before binding.
    /// </summary>
    public class SeparableLogsItemViewModel
    {
        internal SeparableLogsItemViewModel(List<QueryProductSeparateItemitem> logItems)
        {
            this.LogItemList = logItems;
        }

        internal List<QueryProductSeparateItemitem> LogItemList { get; set; }

        public string productName { get; set; }

        public string BaseUnitName { get; set; }

        public string CashierString { get; set; }

        public string SeperateDatatime { get; set; }

        public decimal UseQuantity { get; set; }

        public string ImageSourcePath { get; set; }

        public decimal TotalBuyPrice { get; set; }

        /// <summary>
        /// Passes this row to ViewController, which builds the detail view model from it.
        /// </summary>
        public IViewCommand ShowDetailCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    ViewController.Current.OpenQuerySeparableDetailLogsView(this);
                });
            }
        }
    }
}
