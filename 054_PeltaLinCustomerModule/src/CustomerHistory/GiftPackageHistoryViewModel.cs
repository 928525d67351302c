/*
 * Backs the gift-package purchase history tab for the current customer. LoadData fills the cashier
 * and payment filter lists and sets a one-month date range. Selecting the tab or running
 * SearchCommand clears the rows and queries the customer service inside a loading window, then
 * wraps each returned sale in a GiftPackageHistoryDetailViewModel, numbered from 1. The payment
 * filter is applied to the returned rows rather than sent with the query, and each row's
 * RefreshAction reruns the whole search.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public class GiftPackageHistoryViewModel : Bindable
    {
        /// <summary>
        /// Owner for the loading and alert windows; it is also handed to every row this view model
        /// creates.
        /// </summary>
        public System.Windows.Window window { get; set; }

        /// <summary>
        /// Starts empty, so IsSelect sees no rows and triggers the first search.
        /// </summary>
        private ObservableCollection<GiftPackageHistoryDetailViewModel> _giftPackageHistoryDetailViewModels = new ObservableCollection<GiftPackageHistoryDetailViewModel>();
        public GiftPackageHistoryViewModel() 
        {
            LoadData();
        }
        private const int PageSize = 100;
        private void LoadData()
        {
            // Key 0 stands for every cashier and is the initial selection.
            CashierDic = new Dictionary<long, string>()
            {
                { 0,"全部收银员".Localize() }
            };
            var listCashier = ObjectsContainer.GetObject<ICashierRepository>().GetAllCashier();
            foreach (var item in listCashier)
            {
                CashierDic.Add(item.UId, item.Name);
            }
            CashierUid = 0;
            // Key 0 likewise means every payment method; a payment whose own code is 0 collides
            // with it and takes the duplicate branch below.
            PaymentDic = new Dictionary<int, string>()
            { 
                { 0,"全部支付方式".Localize() } 
            };
            var listPayment = ObjectsContainer.GetObject<IPaymentRepository>().GetAllPayments(true,true,false);
            foreach (var item in listPayment)
            {
                //兼容新逻辑 新增999、998
                if(PaymentDic.ContainsKey(item.PayMethodCode))
                { 
                    // A code seen before is not added again; only a repeat whose name is the
                    // localized prepaid card or shopping card name gets its own key, 999 or 998,
                    // and other repeats are dropped.
                    if(item.PayName?.Equals("预付卡".Localize())==true)
                    {
                        PaymentDic.Add(999,"预付卡".Localize()); 
                    }
                    else if (item.PayName?.Equals("购物卡".Localize()) == true)
                    { 
                        PaymentDic.Add(998, "购物卡".Localize()); 
                    }
                }
                else
                    PaymentDic.Add(item.PayMethodCode, item.PayName);
            }
            PayMethodCode = 0;
            // The default range runs from midnight of the same day one month back to the present
            // moment.
            StartDateTime = DateTime.Now.Date.AddMonths(-1);
            EndDateTime = DateTime.Now;
        }
        int currentPage = 0;
        int totalSize = 0;
        private void Search()
        {
            // A new empty collection replaces the bound one, so the numbering below starts again
            // at 1 and the view rebinds through the property setter.
            GiftPackageHistoryDetailViewModels = new ObservableCollection<GiftPackageHistoryDetailViewModel>();
            currentPage = 0;
            // Uses uid 0 when no customer is selected in the shared history view model.
            Search(CustomerHistoryViewModel.Current.CurrentCustomer?.UId ?? 0, cashierUid, startDateTime, endDateTime);
        }
        private void Search(long customerUid, long? cashierUid, DateTime? startDatetime, DateTime? endDatetime)
        {
            try
            {
                List<SellInfoPage> sellInfoPages = null;
                string msg = string.Empty;
                IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(window);
                var result = messageController.LoadingWindow("系统正在查询礼品包购买记录，请稍后...".Localize(), () =>
                {
                    // Skips the request when the page offset passes the known total, e.g.
                    // currentPage 3 and totalSize 250 give 300 > 250. After the reset to page 0
                    // this happens only for a negative total.
                    if (PageSize * currentPage > totalSize)
                    {
                        return true;
                    }
                    var query = new QuerySellInfoPageRequestModel();
                    query.customerUid = customerUid;
                    query.cashierUid = cashierUid;
                    query.startDatetime = startDatetime;
                    query.endDatetime = endDatetime;
                    query.pageSize = PageSize;
                    query.currentPage = currentPage;

                    var services = InstanceFactory.Current.GetInstance<PeltaLin.Domain.Services.ICustomerServices>();
                    // The service overwrites currentPage and totalSize through its out parameters,
                    // and the check above reads those values on the next call.
                    var data = services.QuerySellInfoPage(query, out currentPage, out totalSize, out msg);
                    sellInfoPages = data?.ToList();
                    // Any non-empty message counts as failure, so the alert below shows it even if
                    // data came back.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        return false;
                    }
                    return true;
                });
                if (result == true)
                {
                    // Filters only the rows of this page, so a page of 100 can shrink to fewer
                    // after filtering.
                    if (payMethodCode != 0)
                    {
                        sellInfoPages = sellInfoPages.Where(o => o.payMethodCode == payMethodCode).ToList();
                    }
                    if (sellInfoPages?.Any() == true)
                    {
                        int startNo = 0;
                        if (GiftPackageHistoryDetailViewModels?.Any() == true)
                        {
                            // Continues numbering after the highest existing No, e.g. rows up to
                            // 100 plus three new ones give 101, 102 and 103.
                            startNo = GiftPackageHistoryDetailViewModels.Max(o => o.No);
                        }
                        for (var i = 0; i < sellInfoPages.Count(); i++)
                        {
                            var item = sellInfoPages[i];
                            var detailViewModel = new GiftPackageHistoryDetailViewModel(item) { window = window };
                            detailViewModel.No = startNo + i + 1;
                            string payName = "-";
                            // Codes that are not in the filter list show as a dash.
                            if (!PaymentDic.TryGetValue(item.payMethodCode, out payName))
                            {
                                payName = "-";
                            }
                            detailViewModel.PayMethod = payName;
                            // Lets a row rerun the full search, which clears and reloads the list.
                            detailViewModel.RefreshAction = () => Search();
                            GiftPackageHistoryDetailViewModels.Add(detailViewModel);
                        }
                    }
                }
                else
                {
                    messageController.Alert(msg);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those from handling the result, are only logged; the user
                // sees no alert.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("查询礼品包购买记录失败：{0}".Localize(), ex.ToString());
            }
        }

        public ObservableCollection<GiftPackageHistoryDetailViewModel> GiftPackageHistoryDetailViewModels
        {
            get
            {
                return _giftPackageHistoryDetailViewModels;
            }
            set
            {
                _giftPackageHistoryDetailViewModels = value;
                this.RaiseNotifyPropertyChanged("GiftPackageHistoryDetailViewModels");
            }
        }

        private Dictionary<long, string> cashierDic;
        public Dictionary<long, string> CashierDic
        {
            get
            {
                return cashierDic;
            }
            set
            {
                cashierDic = value;
                this.RaiseNotifyPropertyChanged("CashierDic");
            }
        }

        private Dictionary<int, string> paymentDic;
        public Dictionary<int, string> PaymentDic
        {
            get
            {
                return paymentDic;
            }
            set
            {
                paymentDic = value;
                this.RaiseNotifyPropertyChanged("PaymentDic");
            }
        }

        private int payMethodCode;
        public int PayMethodCode
        {
            get
            {
                return payMethodCode;
            }
            set
            {
                payMethodCode = value;
                this.RaiseNotifyPropertyChanged("PayMethodCode");
            }
        }
        private long cashierUid;
        public long CashierUid
        {
            get
            {
                return cashierUid;
            }
            set
            {
                cashierUid = value;
                this.RaiseNotifyPropertyChanged("CashierUid");
            }
        }
        private DateTime? startDateTime;
        public DateTime? StartDateTime
        {
            get
            {
                return startDateTime;
            }
            set
            {
                startDateTime = value;
                this.RaiseNotifyPropertyChanged("StartDateTime");
            }
        }
        private DateTime? endDateTime;
        public DateTime? EndDateTime
        {
            get
            {
                return endDateTime;
            }
            set
            {
                endDateTime = value;
                this.RaiseNotifyPropertyChanged("EndDateTime");
            }
        }

        private bool isSelect;
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                this.RaiseNotifyPropertyChanged("IsSelect");
                // Selecting the tab searches only while the list is empty, so returning to the tab
                // keeps earlier results.
                if (isSelect && !(_giftPackageHistoryDetailViewModels?.Any() == true))
                {
                    Search();
                }
            }
        }
        public IViewCommand SearchCommand
        {
            get
            {
                // Each read returns a new command that runs the full search with the current
                // filters.
                return new ActionCommand(o =>
                {
                    Search();
                });
            }
        }
    }
}
