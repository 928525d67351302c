/*
 * Loads the recent split log for the log screen. InitData queries IProductSeperateServices and
 * resolves each log's cashier and source product from local repositories. Every log becomes a
 * SeparableLogsItemViewModel whose ShowDetailCommand passes that same object to the detail screen,
 * which reuses the fields filled here.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    public class SeparableLogsViewModel : Bindable
    {
        public SeparableLogsViewModel()
        {
            InitData();
        }

        public List<SeparableLogsItemViewModel> SeparableLogItems { set; get; }
        void InitData()
        {
            PosTouch.WaitingWorkerThread.LockForWPF("正在获取分割记录，请稍后...".Localize("Peltalin.ProductSeparableModule"), () =>
            {
                string msg = "";
                var productSeperateServices = InstanceFactory.Current.GetInstance<IProductSeperateServices>();
                var cashierRepository = InstanceFactory.GetObject<ICashierRepository>();
                var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();

                // Passes a null product list with page 0 and size 0; the service fixes the time
                // range itself. A null result gives an empty SeparableLogItems.
                var separableLogs = productSeperateServices.QueryProductSeparateLogs(null, 0, 0, out msg);
                var itemList = new List<SeparableLogsItemViewModel>();
                long currentCashierUid = 0;
                Cashier cashier = null;
                foreach (var separableLog in separableLogs ?? new List<QueryProductSeparateItem>())
                {
                    // The cashier is looked up again only when the uid differs from the previous
                    // log's, so consecutive logs by one cashier share one lookup; a lookup that
                    // returns null leaves CashierString unset for that whole run of logs.
                    if (currentCashierUid == 0 || currentCashierUid != separableLog.cashierUid)
                    {
                        cashier = cashierRepository.GetCashier(separableLog.cashierUid);
                        currentCashierUid = separableLog.cashierUid;
                    }
                    SeparableLogsItemViewModel separableLogsItemViewModel = new SeparableLogsItemViewModel(separableLog.logItemList);
                    // In a .NET custom format "/" stands for the culture's date separator, so the
                    // Replace turns a "-" separator back into slashes.
                    separableLogsItemViewModel.SeperateDatatime = separableLog.seperateDatatime.ToString("yyyy/MM/dd HH:mm:ss").Replace("-", "/");
                    if (cashier != null)
                    {
                        separableLogsItemViewModel.CashierString = cashier.Name + " " + cashier.JobNumber;
                    }
                    separableLogsItemViewModel.UseQuantity = separableLog.useQuantity;
                    separableLogsItemViewModel.TotalBuyPrice = separableLog.totalBuyPrice;
                    // A source product missing locally leaves the name, unit and image path unset.
                    Product product = productRepository.GetProductByUId(separableLog.productUid);
                    if (product != null)
                    {
                        separableLogsItemViewModel.productName = product.name;
                        separableLogsItemViewModel.BaseUnitName = product.baseUnitName;
                        separableLogsItemViewModel.ImageSourcePath = product.path;
                    }
                    itemList.Add(separableLogsItemViewModel);
                }
                SeparableLogItems = new List<SeparableLogsItemViewModel>(itemList);
                return true;
            }, 0);
        }
    }

    /// <summary>
    /// Carries one log's display fields plus its raw item list, which SeparableDetailLogsViewModel
    /// reads to build the detail rows.
    /// </summary>
    public class SeparableLogsItemViewModel
    {  
        internal SeparableLogsItemViewModel(List<QueryProductSeparateItemitem> logItems)
        {
            this.LogItemList = logItems;
        }
        internal List<QueryProductSeparateItemitem> LogItemList { set; get; }
        public string productName { set; get; }
        public string BaseUnitName { set; get; }
        public string CashierString { set; get; }
        public string SeperateDatatime { set; get; }
        public decimal UseQuantity { set; get; }
        public string ImageSourcePath { set; get; }
        public decimal TotalBuyPrice { set; get; }

        public IViewCommand ShowDetailCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Passes this object itself to the detail view.
                    ViewController.Current.OpenQuerySeparableDetailLogsView(this);
                    return;
                }
                );
            }
        }

    }
}
