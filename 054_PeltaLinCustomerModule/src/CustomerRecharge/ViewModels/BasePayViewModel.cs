/*
 * Backs the recharge payment screens. When it is constructed it builds a recharge order context
 * and loads the sale guider list. It keeps the recharge and gift amounts rounded to two decimals,
 * and it sends amounts through PaymentModuleProxy to start either a payment or a refund. The
 * guider list is filtered by search text, and in single-selection mode the other guiders are
 * cleared whenever one is picked. GuiderItem wraps each guider and calls back into this view model
 * before it stores a new selection, which is how single selection is kept. Subclasses supply the
 * title, the proxy, the confirm action and several display flags through virtual members.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    public class BasePayViewModel : Bindable
    {
        public INavigationWindowService NavigationWindowService { get; set; }
        public Action RefreshCustomerAction { get; set; }
        /// <summary>
        /// 是否多选(默认可以多选，所以这个赋值为true)
        /// </summary>
        public bool IsMultiSelect { get; set; } = true;

        private string remark;
        private bool isShowRemark = true;
        private bool isShowEdit;
        private bool isShowHeader;
        private bool isEditRechargeAmount;
        private bool isEditGiftAmount;
        private decimal oldRechargeAmount;
        private string rechargeName;
        private decimal rechargeAmount;
        private decimal giftAmount;
        private bool isKeyboardOpen;

        private bool isPrint = true;
        private bool isPrintQRCode;

        /// <summary>
        /// The order of these steps matters. IsMultiSelect must be set before the guiders are
        /// loaded, because RefreshGuiderAction reads it. Context is built last through a virtual
        /// call, so an override runs before any subclass constructor body. In the base version
        /// RechargeAmount is still 0 at that point, which gives an order amount of 0.
        /// </summary>
        public BasePayViewModel()
        {
            IsMultiSelect = !IsSingleGuiderSelectionEnabled();
            InitGuiders();
            Context = GetPaymentCaculateContext();

            ConfirmCommand = new ActionCommand(() => Confirm());
        }

        public RechargeType Type { get; set; }
        public bool IsShowPassProduct
        {
            get
            {
                return !(PosClientContext.IndustryVersion == IndustryVersion.QSR);
            }
        }

        public virtual bool PassProductPriceModify
        {
            get
            {
                return false;
            }
        }
        public virtual bool TimeCustomizable
        {
            get
            {
                return false;
            }
        }
        public virtual bool IsEdit
        {
            get
            {
                return false;
            }
        }
        public string Remark
        {
            get
            {
                return this.remark;
            }
            set
            {
                this.remark = value;
                RaiseNotifyPropertyChanged(nameof(Remark));
            }
        }
        public bool IsShowRemark
        {
            get
            {
                return isShowRemark;
            }
            set
            {
                this.isShowRemark = value;
                RaiseNotifyPropertyChanged(nameof(IsShowRemark));
            }
        }
        public bool IsShowEdit
        {
            get
            {
                return isShowEdit;
            }
            set
            {
                this.isShowEdit = value;
                RaiseNotifyPropertyChanged(nameof(IsShowEdit));
            }
        }
        public bool IsShowHeader
        {
            get
            {
                return isShowHeader;
            }
            set
            {
                this.isShowHeader = value;
                RaiseNotifyPropertyChanged(nameof(IsShowHeader));
            }
        }
        public bool IsEditRechargeAmount
        {
            get
            {
                return isEditRechargeAmount;
            }
            set
            {
                this.isEditRechargeAmount = value;
                RaiseNotifyPropertyChanged(nameof(IsEditRechargeAmount));
            }
        }
        public bool IsEditGiftAmount
        {
            get
            {
                return isEditGiftAmount;
            }
            set
            {
                this.isEditGiftAmount = value;
                RaiseNotifyPropertyChanged(nameof(IsEditGiftAmount));
            }
        }
        public decimal OldRechargeAmount
        {
            get
            {
                return oldRechargeAmount;
            }
            set
            {
                this.oldRechargeAmount = value;
                RaiseNotifyPropertyChanged(nameof(OldRechargeAmount));
            }
        }
        public virtual string PayTiltle
        {
            get
            {
                return "";
            }
        }
        public string RechargeName
        {
            get { return rechargeName; }
            set
            {
                rechargeName = value;
                RaiseNotifyPropertyChanged(nameof(RechargeName));
            }
        }
        public decimal RechargeAmount
        {
            get { return rechargeAmount; }
            set
            {
                // Math.Round uses to-even rounding by default, so 12.345 is stored as 12.34 and
                // 12.355 as 12.36.
                rechargeAmount = Math.Round(value, 2);
                // The proxy is updated only once Context exists, so an assignment made during
                // construction, before Context is set, does not reach the payment module.
                if (Context != null)
                {
                    string message = string.Empty;
                    PaymentModuleProxy.ChageOrderAmount(value, out message);
                }
                RaiseNotifyPropertyChanged(nameof(RechargeAmount));
            }
        }
        public decimal GiftAmount
        {
            get { return giftAmount; }
            set
            {
                // The old value is kept so that a log entry is written only for a real change
                // after rounding, and only while gift editing is on. For example, setting 5.001
                // over 5.00 rounds back to 5.00 and logs nothing.
                var oldGiftAmount = giftAmount;
                giftAmount = Math.Round(value, 2);
                if (this.isEditGiftAmount && oldGiftAmount != giftAmount)
                {
                    // Customer can be null, in which case the log shows an empty phone number.
                    var customer = RechargeViewController.Current.Customer;
                    LoggerFactory.GetLogger().Debug(string.Format(LocalizeExtensions.Localize("[CustomerModule] [充值] 填写赠送金额：会员[{0}] 收银员[{1}] 原值[{2}] 新值[{3}] 充值类型[{4}] 充值金额[{5}]", "PeltaLin.CustomerModule"), customer?.Tel, Cashier.Current.Name, oldGiftAmount, giftAmount, Type, this.RechargeAmount));
                }
                RaiseNotifyPropertyChanged(nameof(GiftAmount));
            }
        }
        /// <summary>
        /// Each read of this property creates a new command, which only sets IsKeyboardOpen;
        /// CloseKeyboardCommand does the same in reverse.
        /// </summary>
        public IViewCommand OpenKeyboardCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    this.IsKeyboardOpen = true;
                });
            }
        }
        public IViewCommand CloseKeyboardCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    this.IsKeyboardOpen = false;
                });
            }
        }
        public bool IsKeyboardOpen
        {
            get
            {
                return isKeyboardOpen;
            }
            set
            {
                this.isKeyboardOpen = value;
                RaiseNotifyPropertyChanged(nameof(this.IsKeyboardOpen));
            }
        }
        /// <summary>
        /// 会员充值小票打印 
        /// </summary>
        public bool IsPrint
        {
            get
            {
                return isPrint;
            }
            set
            {
                // The choice is written to the system settings as "1" or "0" before the field
                // changes. The field itself starts as true in this class.
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                systemSettingRepository.Set(SystemSettingKey.MemberRecharge, value ? "1" : "0", LocalizeExtensions.Localize("会员充值是否打印小票", "PeltaLin.CustomerModule"));

                isPrint = value;
                RaiseNotifyPropertyChanged(nameof(IsPrint));
                // Bindings on IsShowPrintQRCode are told to re-read it whenever printing is
                // switched on or off.
                this.RaiseNotifyPropertyChanged(nameof(this.IsShowPrintQRCode));
            }
        }
        /// <summary>
        /// 是否打印二维码
        /// </summary>
        public bool IsPrintQRCode
        {
            get
            {
                return isPrintQRCode;
            }
            set
            {
                this.isPrintQRCode = value;
                RaiseNotifyPropertyChanged(nameof(IsPrintQRCode));
            }
        }
        public virtual bool IsShowPrintQRCode
        {
            get
            {
                return false;
            }
        }


        #region Sale Guider
        /// <summary>
        /// 设置导购(需要调用的时候再进行初始化)
        /// </summary>
        public void InitGuiders()
        {
            // Rebuilds the guider items from the full guider list. Items whose uid is in
            // SelectSaleGuiders start selected, so calling this again after SetSelectSaleGuiders
            // keeps the current choice. Clearing the search text and refreshing makes
            // FilteredSaleGuiders show every item.
            List<Guider> guiders = GuiderManager.GetAllGuiders();
            SaleGuiders = new ObservableRangeCollection<GuiderItem>(ConvertSaleGuider(guiders));
            SaleGuiderSearchText = string.Empty;
            RefreshFilteredSaleGuiders();
        }

        /// <summary>
        /// 设置已选导购
        /// </summary>
        public virtual void SetSelectSaleGuiders()
        {
            // Takes the selection from SaleGuiders rather than the filtered list, so guiders
            // hidden by the current search stay selected. Each call builds a new collection.
            SelectSaleGuiders = new ObservableRangeCollection<PeltaLin.Domain.Objects.SaleGuider>(
                SaleGuiders.Where(o => o.IsSelected).Select(o => o.SaleGuider));
        }

        /// <summary>
        /// 判断是否开启导购单选模式
        /// </summary>
        /// <returns></returns>
        private bool IsSingleGuiderSelectionEnabled()
        {
            // Single selection is possible only in the Everlasting industry version, and only when
            // the user config value is "1". A missing repository means multi-select.
            if (!PosClientContext.IndustryVersion.Equals(IndustryVersion.Everlasting))
            {
                return false;
            }
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            return userConfigRepository != null && userConfigRepository.EqualsValue(UserConfigKeys.SelectSingleGuide, "1");
        }

        /// <summary>
        /// 刷新导购项目状态
        /// </summary>
        private void RefreshGuiderAction()
        {
            // A GuiderItem calls this just before it stores a true IsSelected. In single-select
            // mode it clears every item, then the caller sets itself, so only one item stays
            // selected. For example, with A selected, selecting B clears A and B and then marks B.
            // In multi-select mode nothing changes.
            if (!IsMultiSelect && this.SaleGuiders is { } guiders && guiders.Any())
            {
                foreach (var guider in this.SaleGuiders)
                {
                    guider.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// 导购列表
        /// </summary>
        public ObservableRangeCollection<GuiderItem> SaleGuiders
        {
            get { return saleGuiders; }
            set
            {
                saleGuiders = value;
                RaiseNotifyPropertyChanged(nameof(SaleGuiders));
                // Replacing the list re-applies the current search, so FilteredSaleGuiders never
                // points at the old items.
                RefreshFilteredSaleGuiders();
            }
        }
        public ObservableRangeCollection<GuiderItem> FilteredSaleGuiders
        {
            get { return filteredSaleGuiders; }
            set
            {
                filteredSaleGuiders = value;
                RaiseNotifyPropertyChanged(nameof(FilteredSaleGuiders));
            }
        }
        /// <summary>
        /// 搜索数据
        /// </summary>
        public string SaleGuiderSearchText
        {
            get { return saleGuiderSearchText; }
            set
            {
                // Unchanged text is ignored so the filtered list is not rebuilt. The first
                // assignment of an empty string over null still counts as a change.
                if (saleGuiderSearchText == value)
                {
                    return;
                }
                saleGuiderSearchText = value;
                RaiseNotifyPropertyChanged(nameof(SaleGuiderSearchText));
                RefreshFilteredSaleGuiders();
            }
        }
        private void RefreshFilteredSaleGuiders()
        {
            if (SaleGuiders == null)
            {
                FilteredSaleGuiders = null;
                return;
            }
            // The filtered list holds the same GuiderItem instances as SaleGuiders, so selecting
            // through it also changes the source list. Blank search text matches every item.
            FilteredSaleGuiders = new ObservableRangeCollection<GuiderItem>(SaleGuiders.Where(o => o.IsMatched(SaleGuiderSearchText)));
        }
        private ObservableRangeCollection<GuiderItem> saleGuiders;
        private ObservableRangeCollection<GuiderItem> filteredSaleGuiders;
        private string saleGuiderSearchText;
        /// <summary>
        /// 已选导购
        /// </summary>
        public ObservableRangeCollection<PeltaLin.Domain.Objects.SaleGuider> SelectSaleGuiders
        {
            get { return selectSaleGuiders; }
            set
            {
                selectSaleGuiders = value;
                RaiseNotifyPropertyChanged(nameof(SelectSaleGuiders));
            }
        }

        private ObservableRangeCollection<PeltaLin.Domain.Objects.SaleGuider> selectSaleGuiders;

        /// <summary>
        /// 转换导购
        /// </summary>
        /// <param name="guiders"></param>
        /// <returns></returns>
        private List<GuiderItem> ConvertSaleGuider(List<Guider> guiders)
        {
            List<GuiderItem> saleGuiders = new List<GuiderItem>();
            IGuiderServices guiderService = InstanceFactory.Current.GetInstance<IGuiderServices>();
            if (guiders != null && guiders.Any())
            {
                foreach (var guider in guiders)
                {
                    GuiderItem saleGuider = new GuiderItem();
                    var sg = guiderService.ConverGuiderToSaleGuider(guider);
                    // Each converted guider gets exactly one commission entry, which carries the
                    // guider's type and is marked as coming from customer recharge.
                    NewSchemeCommission commission = new NewSchemeCommission()
                    {
                        GuiderType = sg.GuiderType,
                        CommissionRuleSourceType = CommissionRuleSourceType.CUSTOMER_RECHARGE
                    };
                    sg.NewSchemeCommissions = new List<NewSchemeCommission>() { commission };

                    saleGuider.SaleGuider = sg;
                    // IsSelected is set before RefreshAction is attached, so restoring a
                    // preselection does not clear the other items.
                    saleGuider.IsSelected = selectSaleGuiders?.Any(o => o.GuiderUid == guider.UId) == true;
                    saleGuider.RefreshAction = RefreshGuiderAction;
                    saleGuiders.Add(saleGuider);
                }
            }
            return saleGuiders;
        }
        #endregion
        public RechargePayment Context { get; }
        internal PaymentModuleProxy _paymentModuleProxy;
        public virtual PaymentModuleProxy PaymentModuleProxy
        {
            get
            {
                return _paymentModuleProxy;
            }
        }

        /// <summary>
        /// A fresh uid is generated for each context, and the order serial number is that uid
        /// written as decimal text.
        /// </summary>
        public virtual RechargePayment GetPaymentCaculateContext()
        {
            var orderAmount = RechargeAmount;
            long uid = UIdGenerator.CreateNew();
            return new RechargePayment(new RechargeOrder
            {
                OrderUid = uid,
                OrderSN = uid.ToString(),
                OrderAmount = orderAmount
            }, PaymentEntrance.Recharge);
        }

        /// <summary>
        /// Sets the order amount on the proxy first and returns false if that fails. Otherwise a
        /// negative amount starts a refund, and zero or a positive amount starts a payment. On
        /// success the order is read from Context; on failure or an exception it stays null.
        /// </summary>
        public bool DoPay(Decimal buyPrice, out RechargeOrder order)
        {
            order = null;
            string message = "";
            try
            {
                var result = this.PaymentModuleProxy.ChageOrderAmount(buyPrice, out message);
                if (!result)
                {
                    return false;
                }
                // The Paying state lasts only for the StartPay or StartRefund call. The finally
                // block restores AfterCashierLogin on every exit, including the early return when
                // the amount is rejected.
                PosClientContext.ApplicationState = ApplicationState.Paying;
                if (buyPrice < 0)
                {
                    result = this.PaymentModuleProxy.StartRefund();
                }
                else
                {
                    result = this.PaymentModuleProxy.StartPay();
                }
                if (!result)
                {
                    return false;
                }
                order = this.Context.GetOrder();
                return true;
            }
            catch (Exception exception)
            {
                // Exceptions are logged asynchronously and reported as false instead of being
                // rethrown.
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("充值异常"), exception);
                return false;
            }
            finally
            {
                PosClientContext.ApplicationState = ApplicationState.AfterCashierLogin;
            }
        }
        /// <summary>
        /// Does nothing here. ConfirmCommand, created in the constructor, calls this method, so
        /// subclasses supply the confirm behaviour by overriding it.
        /// </summary>
        public virtual void Confirm()
        {

        }
        public IViewCommand ConfirmCommand { get; }
    }

    public class GuiderItem : Bindable
    {
        public Action RefreshAction { get; set; }
        private PeltaLin.Domain.Objects.SaleGuider saleGuider;
        public PeltaLin.Domain.Objects.SaleGuider SaleGuider
        {
            get { return saleGuider; }
            set
            {
                saleGuider = value;
                RaiseNotifyPropertyChanged(nameof(SaleGuider));
            }
        }
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The callback runs before the new value is stored. In single-select mode the
                // owner can therefore clear all items, this one included, and this assignment then
                // leaves only this item selected. Deselecting never calls back.
                if (value)
                {
                    RefreshAction?.Invoke();
                }
                isSelected = value;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// 判断是否符合搜索条件
        /// </summary>
        public bool IsMatched(string searchText)
        {
            // Blank or whitespace search text matches every guider. Otherwise an item without a
            // SaleGuider never matches.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return true;
            }

            return SaleGuider != null && SaleGuider.IsMatched(searchText);
        }
    }
}
