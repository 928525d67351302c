/*
 * View model for the prepaid card purchase screen: the cashier finds unsold cards, adjusts their
 * prices or face amounts, then pays for the selected cards and activates them. A card is found by
 * one number (typed, scanned or read from the IC reader) or by a start/end range. Matching cards
 * become item view models in Items, and every selection or price change goes through
 * RefreshSummary, which recomputes the count and total and pushes the total into the payment
 * context and proxy. ConfirmBuy runs Validate, BuildActivateRequest, DoPay, FillPaymentResult,
 * then activation, printing and a local record. OnShown and OnClosed start and stop the looping IC
 * reader, and GlobalProperty.CURRENTCUSTOMER is both read and written here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch.Member;
using PosTouch.P;
using PosTouch.RV;
using PosTouch.ViewModels.Auth;
using PosTouch.Views;
using PosTouch.Views.Pages;
using Customer = PeltaLin.Domain.Objects.Customer;
using Guider = PeltaLin.Domain.Objects.Guider;

namespace PosTouch.ViewModels.PrePaidCard.PrePaidCardBuy
{
    /// <summary>
    /// The constructor creates a payment context with its own freshly generated order uid, so each
    /// purchase window needs a new instance of this view model.
    /// </summary>
    public class PrePaidCardBuyViewModel : Bindable
    {
        /// <summary>
        /// Set by DoSearch while a search is running, so a looping-reader callback that arrives
        /// during a manual search, or the reverse, returns false instead of starting a second
        /// query.
        /// </summary>
        private bool hasWorkLock;

        /// <summary>
        /// 搜索线程锁
        /// </summary>
        private readonly object searchSyncState = new object();

        /// <summary>
        /// Cached so the same delegate instance is handed to the device service every time
        /// LoopCardReaders restarts the looping reader.
        /// </summary>
        private Action<ReadCardResponseModel> readCallback;
        /// <summary>
        /// The last card number the looping reader delivered. AutoReadCardNoCallBack ignores any
        /// delivery equal to it, so the same card number is not applied twice in a row until a
        /// different card is read.
        /// </summary>
        private string lastReadCardDeviceText;
        /// <summary>
        /// Set by SetReadCardTarget. In batch mode it sends looping-reader results into
        /// EndCardNumber instead of StartCardNumber.
        /// </summary>
        private bool writeReadCardToEndCardNumber;
        /// <summary>
        /// Backs the two persisted switches below, which are stored as the strings "1" and "0".
        /// </summary>
        private readonly ISystemSettingRepository settingRepository =
            ObjectsContainer.GetObject<ISystemSettingRepository>();

        /// <summary>
        /// Generated in BuildActivateRequest and saved with the invoice content. Printer puts the
        /// same value into the QR link, so the ticket points to the invoice content saved for this
        /// purchase.
        /// </summary>
        private long invoiceContentUid;
        /// <summary>
        /// Set by FillPaymentResult from the actual payment result and read by Printer for the
        /// payment line and the member line on the ticket.
        /// </summary>
        private string lastPayMethodName;
        private int lastPayMethodCode;
        /// <summary>
        /// Created only through the PaymentModuleProxy property. SyncOrderAmountToPaymentModule
        /// reads this field directly, so syncing the amount never creates the proxy.
        /// </summary>
        private PaymentModuleProxy paymentModuleProxy;
        private ObservableCollection<PrePaidCardBuyItemViewModel> items;
        private string startCardNumber;
        private string endCardNumber;
        private string batchSellPrice;
        private string batchCardAmount;
        private bool isShowBatchChangeBalance;
        private bool isBatchSearch;
        private bool isICReader;
        private bool isInput;
        private bool isShowSetting;
        private bool isPrintTicket;
        private bool isAllSelected;
        private string customerInfo;
        private string remark;
        private string guiderInfo;
        private Guider selectedGuider;
        private int selectedCount;
        private decimal totalAmount;

        /// <summary>
        /// Context must exist before InitPage runs, because RefreshCustomer copies the current
        /// customer into Context only when it is non-null. RefreshLocalRule starts a background
        /// sync and does not block the constructor.
        /// </summary>
        public PrePaidCardBuyViewModel()
        {
            Items = new ObservableCollection<PrePaidCardBuyItemViewModel>();
            Context = GetPaymentCaculateContext();
            IsPrintTicket = true;
            InitPage();
            RefreshLocalRule();
        }

        public WindowEx Window { get; set; }

        /// <summary>
        /// The proxy is created the first time this property is read. The owner is the Window if
        /// one is set then, and IntPtr.Zero otherwise. Setting Window later does not rebuild an
        /// existing proxy, so Window should be assigned before the first access.
        /// </summary>
        public PaymentModuleProxy PaymentModuleProxy
        {
            get
            {
                if (paymentModuleProxy == null)
                {
                    paymentModuleProxy = Window == null
                        ? PaymentModuleProxy.CreateInstance(Context, PaymentEntrance.BuyPrepaidcardPayment, IntPtr.Zero)
                        : PaymentModuleProxy.CreateInstance(Context, PaymentEntrance.BuyPrepaidcardPayment, Window);
                }

                return paymentModuleProxy;
            }
        }

        /// <summary>
        /// Holds the payment order, the customer, the selected payments and the business fields
        /// that ConfirmBuy fills before paying. It is created once per view model.
        /// </summary>
        public PrePaidCardBuyPaymentContext Context { get; private set; }

        public ObservableCollection<PrePaidCardBuyItemViewModel> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaiseNotifyPropertyChanged("Items");
            }
        }

        public string StartCardNumber
        {
            get { return startCardNumber; }
            set
            {
                startCardNumber = value;
                RaiseNotifyPropertyChanged("StartCardNumber");
            }
        }

        public string EndCardNumber
        {
            get { return endCardNumber; }
            set
            {
                endCardNumber = value;
                RaiseNotifyPropertyChanged("EndCardNumber");
            }
        }

        public string BatchSellPrice
        {
            get { return batchSellPrice; }
            set
            {
                batchSellPrice = value;
                RaiseNotifyPropertyChanged("BatchSellPrice");
            }
        }

        /// <summary>
        /// Every row in Items, not only the selected ones, refreshes its preview of the batch face
        /// amount, so the preview follows each keystroke.
        /// </summary>
        public string BatchCardAmount
        {
            get { return batchCardAmount; }
            set
            {
                batchCardAmount = value;
                RaiseNotifyPropertyChanged("BatchCardAmount");
                foreach (var item in Items)
                {
                    item.RefreshBatchChangePreview();
                }
            }
        }

        public bool IsShowBatchChangeBalance
        {
            get { return isShowBatchChangeBalance; }
            set
            {
                isShowBatchChangeBalance = value;
                RaiseNotifyPropertyChanged("IsShowBatchChangeBalance");
            }
        }

        /// <summary>
        /// A deferred query that re-evaluates Items each time it is enumerated. Callers that need a
        /// stable set, such as the batch change, take a ToList snapshot.
        /// </summary>
        public IEnumerable<PrePaidCardBuyItemViewModel> SelectedItems
        {
            get { return Items.Where(o => o.IsSelected); }
        }

        /// <summary>
        /// Also raises StartCardNumberHint, because the start field's hint text depends on this
        /// mode.
        /// </summary>
        public bool IsBatchSearch
        {
            get { return isBatchSearch; }
            set
            {
                isBatchSearch = value;
                RaiseNotifyPropertyChanged("IsBatchSearch");
                RaiseNotifyPropertyChanged("StartCardNumberHint");
            }
        }

        public bool IsICReader
        {
            get { return isICReader; }
            set
            {
                isICReader = value;
                RaiseNotifyPropertyChanged("IsICReader");
            }
        }

        /// <summary>
        /// Set in InitPage to the inverse of the cashier's prepaid-card-buy input permission: it is
        /// true when that permission check fails.
        /// </summary>
        public bool IsInput
        {
            get { return isInput; }
            set
            {
                isInput = value;
                RaiseNotifyPropertyChanged("IsInput");
            }
        }

        /// <summary>
        /// Read once in InitPage from the edit-balance permission and not re-checked afterwards.
        /// ShowBatchChangeBalanceCommand checks the permission again itself.
        /// </summary>
        public bool CanEditPrepaidCardAmount { get; private set; }

        public bool IsShowSetting
        {
            get { return isShowSetting; }
            set
            {
                isShowSetting = value;
                RaiseNotifyPropertyChanged("IsShowSetting");
            }
        }

        /// <summary>
        /// Read from the settings repository on every get. A real change is saved, stops any
        /// running loop, and restarts it only when the switch is turned on; ResetICReader also
        /// requires IsICReader.
        /// </summary>
        public bool IsLoopICReaderInPrepaidCardBuy
        {
            get { return settingRepository.GetValue(SystemSettingKey.IsLoopICReaderInPrepaidCardBuy) == "1"; }
            set
            {
                if (IsLoopICReaderInPrepaidCardBuy == value) return;
                settingRepository.Set(SystemSettingKey.IsLoopICReaderInPrepaidCardBuy, value ? "1" : "0");
                StopAutoReadCardNumber();
                if (value) ResetICReader();
                RaiseNotifyPropertyChanged("IsLoopICReaderInPrepaidCardBuy");
            }
        }

        /// <summary>
        /// Persisted as "1" or "0". Printer reads the same setting key directly to decide whether
        /// to add the invoice QR code.
        /// </summary>
        public bool IsPrintQrCodeInPrepaidCardBuy
        {
            get { return settingRepository.GetValue(SystemSettingKey.PrintQrCodeInPrepaidCardBuy) == "1"; }
            set
            {
                if (IsPrintQrCodeInPrepaidCardBuy == value) return;
                settingRepository.Set(SystemSettingKey.PrintQrCodeInPrepaidCardBuy, value ? "1" : "0");
                RaiseNotifyPropertyChanged("IsPrintQrCodeInPrepaidCardBuy");
            }
        }

        public bool IsPrintTicket
        {
            get { return isPrintTicket; }
            set
            {
                isPrintTicket = value;
                RaiseNotifyPropertyChanged("IsPrintTicket");
            }
        }

        /// <summary>
        /// The setter pushes the new value to every item and then recomputes the summary.
        /// RefreshSummary writes the backing field instead of this setter, so recomputing never
        /// pushes the selection back to the rows.
        /// </summary>
        public bool IsAllSelected
        {
            get { return isAllSelected; }
            set
            {
                if (isAllSelected == value) return;
                isAllSelected = value;
                foreach (var item in Items)
                {
                    item.SetSelectedFromParent(value);
                }
                RefreshSummary();
                RaiseNotifyPropertyChanged("IsAllSelected");
            }
        }

        public string CustomerInfo
        {
            get { return customerInfo; }
            set
            {
                customerInfo = value;
                RaiseNotifyPropertyChanged("CustomerInfo");
            }
        }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
                RaiseNotifyPropertyChanged("RemarkInfo");
            }
        }

        /// <summary>
        /// Shows a localized "click to fill in" placeholder while Remark is null or empty.
        /// </summary>
        public string RemarkInfo
        {
            get { return String.IsNullOrEmpty(Remark) ? "点击填写".Localize() : Remark; }
        }

        public string GuiderInfo
        {
            get { return guiderInfo; }
            set
            {
                guiderInfo = value;
                RaiseNotifyPropertyChanged("GuiderInfo");
            }
        }

        /// <summary>
        /// GuiderInfo follows the selection and falls back to the "click to select" placeholder
        /// when the guider is cleared to null.
        /// </summary>
        public Guider SelectedGuider
        {
            get { return selectedGuider; }
            set
            {
                selectedGuider = value;
                GuiderInfo = selectedGuider == null ? "点击选择".Localize() : selectedGuider.Name;
                RaiseNotifyPropertyChanged("SelectedGuider");
            }
        }

        /// <summary>
        /// Also raises both count text properties, which are formatted from this value.
        /// </summary>
        public int SelectedCount
        {
            get { return selectedCount; }
            set
            {
                selectedCount = value;
                RaiseNotifyPropertyChanged("SelectedCount");
                RaiseNotifyPropertyChanged("SelectedCountText");
                RaiseNotifyPropertyChanged("SelectedCountUnitText");
            }
        }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaiseNotifyPropertyChanged("TotalAmount");
                RaiseNotifyPropertyChanged("TotalAmountText");
            }
        }

        public string StartCardNumberHint
        {
            get { return IsBatchSearch ? "输入起始预付卡卡号".Localize() : "输入/扫入预付卡卡号".Localize(); }
        }

        public string SelectedCountText
        {
            get { return String.Format("已选 {0} 张预付卡".Localize(), SelectedCount); }
        }

        public string SelectedCountUnitText
        {
            get { return string.Format("共 {0} 张".Localize(), SelectedCount); }
        }

        public string TotalAmountText
        {
            get { return AppConvert.ToMoney(TotalAmount); }
        }

        /// <summary>
        /// Raised by AddPrepaidCardToList and RefreshSummary, because changes to the collection
        /// alone do not notify this property.
        /// </summary>
        public bool HasItems
        {
            get { return Items != null && Items.Count > 0; }
        }

        /// <summary>
        /// Each command getter returns a new ActionCommand. Closing stops the looping reader first,
        /// even when no Window is attached.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    StopAutoReadCardNumber();
                    if (Window != null) Window.Close();
                });
            }
        }

        public IViewCommand SearchCommand
        {
            get { return new ActionCommand(obj => DoSearch()); }
        }

        /// <summary>
        /// A boxed true parameter asks to fill the end card number, but that request is honoured
        /// only in batch mode; otherwise the read fills the start number.
        /// </summary>
        public IViewCommand ReadCardCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    bool writeEndCardNumber = obj is bool && (bool)obj;
                    ReadCard(writeEndCardNumber && IsBatchSearch);
                });
            }
        }

        public IViewCommand ToggleBatchSearchCommand
        {
            get { return new ActionCommand(obj => { IsBatchSearch = true; }); }
        }

        /// <summary>
        /// Clears the end number as well, so a stale end value is not reused when batch mode is
        /// turned on again.
        /// </summary>
        public IViewCommand CloseBatchSearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    IsBatchSearch = false;
                    EndCardNumber = string.Empty;
                });
            }
        }

        /// <summary>
        /// Clearing the start number restarts the looping reader when it is enabled, so the next
        /// card can be read straight away.
        /// </summary>
        public IViewCommand ClearStartCardCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    StartCardNumber = string.Empty;
                    ResetICReader();
                });
            }
        }

        public IViewCommand ClearEndCardCommand
        {
            get { return new ActionCommand(obj => EndCardNumber = string.Empty); }
        }

        /// <summary>
        /// The dialog opens with the current global customer preselected. After it closes, the
        /// global value is read back and shown, and RefreshCustomer also copies it into Context.
        /// </summary>
        public IViewCommand SelectCustomerCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    using (var f = new frmCustomer { SelectedCustomer = GlobalProperty.CURRENTCUSTOMER })
                    {
                        f.ShowDialogEx();
                    }
                    RefreshCustomer(GlobalProperty.CURRENTCUSTOMER);
                });
            }
        }

        /// <summary>
        /// Opens the shared edit dialog with a 50-character limit. Remark changes only when the
        /// dialog returns true, so cancelling keeps the old text.
        /// </summary>
        public IViewCommand EditRemarkCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    EditDomainModuleArgs args = new EditDomainModuleArgs()
                    {
                        ConfirmText = "确认".Localize(),
                        Title = "备注".Localize(),
                        ValidType = PeltaLin.Domain.Events.EditDomainValidEnum.Remark,
                        GetText = Remark,
                        MaxLength = 50
                    };
                    EditDomainModuleEvent.Current.RaiseEvent(args);
                    if (args.DialogResult == true) Remark = args.GetText;
                });
            }
        }

        /// <summary>
        /// A null result from the selector clears the guider and shows the placeholder again.
        /// </summary>
        public IViewCommand SelectGuiderCommand
        {
            get { return new ActionCommand(obj => { SelectedGuider = frmGuider.SelectGuider(false); }); }
        }

        /// <summary>
        /// Parses BatchSellPrice with TryParseMoney; for example "￥1,000" becomes 1000. Negative
        /// values are rejected, while zero is accepted here and later triggers a confirmation in
        /// Validate. Only selected rows are changed.
        /// </summary>
        public IViewCommand ApplyBatchSellPriceCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    decimal price;
                    if (!TryParseMoney(BatchSellPrice, out price) || price < 0)
                    {
                        AppMessageBox.Show("请输入正确的批量售价！".Localize(), FormStartPosition.CenterScreen);
                        return;
                    }
                    foreach (
                        var item in Items.Where(o => o.IsSelected))
                    {
                        item.SellPrice = price;
                    }
                    RefreshSummary();
                });
            }
        }

        /// <summary>
        /// The checks run in this order: the cashier must have the edit-balance permission, at
        /// least one card must be selected, and every selected card's rule must allow editing the
        /// amount (EditCardAmount equal to 1).
        /// </summary>
        public IViewCommand ShowBatchChangeBalanceCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (!Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.EditPrepaidCardBalance)))
                    {
                        AppMessageBox.Show("当前收银员没有【编辑预付卡面额】权限！".Localize(), FormStartPosition.CenterScreen);
                        return;
                    }
                    if (SelectedCount == 0)
                    {
                        AppMessageBox.Show("请先选择预付卡！".Localize(), FormStartPosition.CenterScreen);
                        return;
                    }
                    var selectedItems = SelectedItems.ToList();
                    if (selectedItems.Any(o => o.EditCardAmount != 1))
                    {
                        AppMessageBox.Show("当前预付卡规则未开启【可编辑金额】，无法修改卡面金额！".Localize(), FormStartPosition.CenterScreen);
                        return;
                    }
                    // The panel is pre-filled only when all selected cards share one face amount,
                    // formatted with "0.##": 100.00 becomes "100" and 50.50 becomes "50.5". Mixed
                    // amounts leave the field empty.
                    BatchCardAmount = selectedItems.All(o => o.CardAmount == selectedItems[0].CardAmount) ? selectedItems[0].CardAmount.ToString("0.##") : string.Empty;
                    // SelectedItems has no change notification of its own, so the panel's list is
                    // refreshed explicitly before it is shown.
                    RaiseNotifyPropertyChanged("SelectedItems");
                    IsShowBatchChangeBalance = true;
                    LoggerFactory.GetLogger().InfoAsync(string.Format("打开批量修改预付卡卡面金额，卡数量：{0}", SelectedCount));
                });
            }
        }

        public IViewCommand CloseBatchChangeBalanceCommand
        {
            get { return new ActionCommand(obj => IsShowBatchChangeBalance = false); }
        }

        public IViewCommand ConfirmBatchChangeBalanceCommand
        {
            get { return new ActionCommand(obj => BatchChangeCardBalance()); }
        }

        /// <summary>
        /// Preset amount buttons pass their value as the parameter, and a null parameter clears the
        /// field. Setting BatchCardAmount also refreshes each row's preview.
        /// </summary>
        public IViewCommand SelectBatchCardAmountCommand
        {
            get { return new ActionCommand(obj => BatchCardAmount = obj == null ? string.Empty : obj.ToString()); }
        }

        public IViewCommand ConfirmBuyCommand
        {
            get { return new ActionCommand(obj => { ConfirmBuy(); }); }
        }

        /// <summary>
        /// Opens the refund page as a modal dialog. The finally block restarts the looping reader
        /// after the dialog closes, even if it throws.
        /// </summary>
        public IViewCommand SaleHistoryCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    try
                    {
                        using (
                            var frmRecord =
                                ViewLocatorFactory.GetViewLocator()
                                    .GoWithForm(new PrePaidCardRefundPage(new PrePaidCardRefund.PrePaidCardRefundViewModel())))
                        {
                            frmRecord.ShowDialogEx();
                        }
                    }
                    finally
                    {
                        ResetICReader();
                    }
                });
            }
        }

        /// <summary>
        /// Opens the purchase log page modally and, as with the sale history, restarts the looping
        /// reader afterwards in a finally block.
        /// </summary>
        public IViewCommand DetailCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    try
                    {
                        var vm = new PrePaidCardBuyLog.PrePaidCardBuyLogViewModel();
                        var v = new PrePaidCardBuyLogPage(vm);
                        using (var frmRecord = ViewLocatorFactory.GetViewLocator().GoWithForm(v))
                        {
                            frmRecord.ShowDialogEx();
                        }
                    }
                    finally
                    {
                        ResetICReader();
                    }
                });
            }
        }

        public IViewCommand SettingCommand
        {
            get { return new ActionCommand(obj => AppMessageBox.Show("购买预付卡支付方式请在云后台或本机支付设置中维护。".Localize(), FormStartPosition.CenterScreen)); }
        }

        public IViewCommand ShowSettingCommand
        {
            get { return new ActionCommand(obj => { IsShowSetting = true; }); }
        }

        public IViewCommand CloseSettingCommand
        {
            get { return new ActionCommand(obj => { IsShowSetting = false; }); }
        }

        /// <summary>
        /// The view calls this once it is shown, to start the looping reader when both IC reading
        /// and looping are enabled.
        /// </summary>
        public void OnShown()
        {
            ResetICReader();
        }

        /// <summary>
        /// The view calls this when it closes, so the device stops delivering card numbers to this
        /// instance.
        /// </summary>
        public void OnClosed()
        {
            StopAutoReadCardNumber();
        }

        public void SearchByEnter()
        {
            DoSearch();
        }

        /// <summary>
        /// Unlike ReadCardCommand, the keyboard shortcut checks IsICReader first and explains how
        /// to enable IC cards when it is off.
        /// </summary>
        public void ReadCardByShortcut(bool writeEndCardNumber)
        {
            if (IsICReader)
            {
                ReadCard(writeEndCardNumber && IsBatchSearch);
            }
            else AppMessageBox.Show("当前未开启IC卡功能，如需开启请到[系统设置]->[功能设置]开启“使用IC会员卡”".Localize(), FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Lets the view say which field has focus, so looping-reader results in batch mode go to
        /// the end number when it is set to true.
        /// </summary>
        public void SetReadCardTarget(bool writeEndCardNumber)
        {
            writeReadCardToEndCardNumber = writeEndCardNumber;
        }

        /// <summary>
        /// Loads the customer display, the guider placeholder, whether IC cards are in use, and two
        /// cashier permissions. Each permission check passes false and is made once here.
        /// </summary>
        private void InitPage()
        {
            RefreshCustomer(GlobalProperty.CURRENTCUSTOMER);
            GuiderInfo = "点击选择".Localize();
            var storeSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            IsICReader = storeSettingRepository.GetValue(SystemSettingKey.UseIcCard) == "1";
            IsInput = !Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.PrepaidCardBuyInput));
            CanEditPrepaidCardAmount = Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.EditPrepaidCardBalance));
        }

        /// <summary>
        /// One generated uid serves as both the order uid and, as a string, the order number.
        /// OrderAmount is 0 at construction because TotalAmount has not been computed yet;
        /// SyncOrderAmountToPaymentModule updates it later.
        /// </summary>
        private PrePaidCardBuyPaymentContext GetPaymentCaculateContext()
        {
            long orderUid = UIdGenerator.CreateNew();
            var order = new PrePaidCardBuyPaymentOrder { OrderUid = orderUid, OrderSN = orderUid.ToString(), OrderAmount = TotalAmount, CreateTime = DateTime.Now };
            var context = new PrePaidCardBuyPaymentContext(this, order) { Customer = GlobalProperty.CURRENTCUSTOMER };
            return context;
        }

        /// <summary>
        /// Fire-and-forget background sync of the prepaid card rule entity. The progress callback
        /// does nothing and the error message is discarded, so the screen opens without waiting for
        /// the rules.
        /// </summary>
        private void RefreshLocalRule()
        {
            Task.Factory.StartNew(() =>
            {
                var syncServices = ObjectsContainer.GetObject<ISyncServices>();
                string errorMsg;
                syncServices.DoUpgradeSyncWithEntityNames(SecurityContext.Account,
                    new List<string> { "SyncPrepaidCardRule" }, m => { }, out errorMsg);
            });
        }

        /// <summary>
        /// A customer counts as selected only when it is non-null with UId above 0; otherwise the
        /// placeholder is shown. The customer is then written back to the global current customer
        /// and to Context either way, including null.
        /// </summary>
        internal void RefreshCustomer(Customer customer)
        {
            if (customer != null && customer.UId > 0)
            {
                CustomerInfo = string.Format("{0}；No.{1}；余额：{2}；积分：{3}".Localize(),
                    customer.Name, customer.Number, AppConvert.ToString(customer.Money),
                    AppConvert.ToString(customer.Point));
            }
            else
            {
                CustomerInfo = "点击选择".Localize();
            }
            GlobalProperty.CURRENTCUSTOMER = customer;
            if (Context != null) Context.Customer = customer;
        }

        /// <summary>
        /// The flag is tested and set inside the lock, so two callers cannot both start a search.
        /// It is cleared in finally, and every return path, including the validation messages,
        /// releases it.
        /// </summary>
        private bool DoSearch()
        {
            lock (searchSyncState)
            {
                if (hasWorkLock) return false;
                hasWorkLock = true;
            }
            try
            {
                string msg = string.Empty;
                // Both fields are trimmed and null is treated as empty, so a whitespace-only start
                // number is rejected just like an empty one.
                string startCardNumber = (StartCardNumber ?? string.Empty).Trim();
                string endCardNumber = (EndCardNumber ?? string.Empty).Trim();
                if (string.IsNullOrEmpty(startCardNumber))
                {
                    AppMessageBox.Show("请输入起始预付卡号".Localize(), FormStartPosition.CenterScreen);
                    return false;
                }

                if (IsBatchSearch)
                    return DoBatchSearch(startCardNumber, endCardNumber);
                return DoSingleSearch(startCardNumber, out msg);
            }
            finally
            {
                hasWorkLock = false;
            }
        }

        /// <summary>
        /// Parses and validates the target amount, sends one batch request for all selected cards
        /// under the waiting dialog, logs the outcome, and updates the rows only after the server
        /// reports success.
        /// </summary>
        private void BatchChangeCardBalance()
        {
            decimal cardAmount;
            if (!TryParseMoney(BatchCardAmount, out cardAmount) || cardAmount < 0)
            {
                AppMessageBox.Show("请输入正确的卡面金额！".Localize(), FormStartPosition.CenterScreen);
                return;
            }
            var selectedItems = SelectedItems.ToList();
            if (selectedItems.Count == 0)
            {
                AppMessageBox.Show("请先选择预付卡！".Localize(), FormStartPosition.CenterScreen);
                // The panel is closed when nothing is selected, because there is nothing left to
                // change.
                IsShowBatchChangeBalance = false;
                return;
            }
            string msg = string.Empty;
            // Every selected card gets the same balanceAfterChange. The guider uid is null when no
            // guider is selected, and the request uid is newly generated on each call.
            var requestModel = new BatchChangePrepaidCardBalanceRequestModel
            {
                changeBalanceDto = new BatchChangePrepaidCardBalanceInfo
                {
                    uid = UIdGenerator.CreateNew(),
                    cashierUid = Cashier.Current.UId,
                    guiderUid = SelectedGuider != null ? SelectedGuider.UId : (long?)null,
                    remark = "购买预付卡批量修改卡面金额",
                    changeCards = selectedItems.Select(o => new BatchChangePrepaidCardInfo
                    {
                        cardUid = o.CardUid,
                        balanceAfterChange = cardAmount
                    }).ToList()
                }
            };
            bool success = WaitingWorkerThread.Lock("修改卡面金额".Localize(), "系统正在修改卡面金额，请稍后...".Localize(), () =>
            {
                var service = ObjectsContainer.GetObject<IPrepaidCardServices>();
                return service.BatchChangeCardBalance(requestModel, ref msg);
            }, 0, false);
            LoggerFactory.GetLogger().InfoAsync(string.Format("批量修改预付卡卡面金额，卡数量：{0}，目标金额：{1}，结果：{2}，消息：{3}", selectedItems.Count, cardAmount, success, msg));
            if (!success)
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "修改卡面金额失败！".Localize() : msg, FormStartPosition.CenterScreen);
                return;
            }
            // On success both the face amount and the sell price are set to the new value; for
            // example, cards at 100 changed to 80 are now also sold at 80.
            foreach (var item in selectedItems)
            {
                item.CardAmount = cardAmount;
                item.SellPrice = cardAmount;
            }
            IsShowBatchChangeBalance = false;
            AppMessageBox.Show("卡面金额修改成功！".Localize(), FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Validates the range, queries the service for all cards in it, and replaces Items with
        /// the cards that are sellable and whose rule passes ValidateInBuy.
        /// </summary>
        private bool DoBatchSearch(string cardNOStart, string cardNoEnd)
        {
            string msg = string.Empty;
            if (String.IsNullOrEmpty(cardNoEnd))
            {
                AppMessageBox.Show("开启批次查询必须输入终止预付卡号".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            // Both numbers must have the same length so that the common prefix can be removed
            // position by position.
            if (cardNOStart.Length != cardNoEnd.Length)
            {
                AppMessageBox.Show("终止卡号和起始卡号位数长度必须相等.\r\n如：起始号YFK00001,结束号YFK00020".Localize(), FormStartPosition.CenterScreen);
                return false;
            }

            List<PrepaidCardBatchSearchResult> batchSearchPrepaidCardList;
            char[] startCharArray = cardNOStart.ToCharArray(), endCharArray = cardNoEnd.ToCharArray();
            int intFlag = 0;
            // Counts the leading characters the two numbers share. For "YFK00001" and "YFK00020"
            // the first six characters match, so intFlag is 6 and the numeric parts are "01" and
            // "20".
            for (int i = 0; i < startCharArray.Length; i++)
            {
                if (startCharArray[i] == endCharArray[i])
                    intFlag++;
                else
                    break;
            }

            // A suffix that does not parse leaves its value at 0. Identical start and end numbers
            // leave both suffixes empty, so both are 0 and the check below rejects them.
            long iStart = 0, iEnd = 0;
            long.TryParse(cardNOStart.Substring(intFlag), out iStart);
            long.TryParse(cardNoEnd.Substring(intFlag), out iEnd);
            if (iStart >= iEnd)
            {
                AppMessageBox.Show("请输入正确的查询范围".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            // With the example above the span is 20 - 1 = 19, which passes. A span of exactly 1000
            // is allowed, which covers 1001 numbers.
            if (iEnd - iStart > 1000)
            {
                AppMessageBox.Show("批量查询范围不能超过1000条".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            batchSearchPrepaidCardList = new List<PrepaidCardBatchSearchResult>();
            // The branch is taken only when the query returns at least one card. An empty result
            // falls through to the "batch query found no cards" message below.
            if (WaitingWorkerThread.Lock("查询预付卡".Localize(), "系统正在查询预付卡，请稍后...".Localize(), () =>
            {
                PrepaidCardBatchSearchReponse requestModel = new PrepaidCardBatchSearchReponse { startNumber = cardNOStart, endNumber = cardNoEnd };
                IPrepaidCardServices service = ObjectsContainer.GetObject<IPrepaidCardServices>();
                batchSearchPrepaidCardList = service.GetBatchSearchPrepaidCard(requestModel);
                return batchSearchPrepaidCardList.Count > 0;
            }, 0, false))
            {
                // Drops activated cards (enable 1) and disabled cards (status 1), the same two
                // states the single search rejects with a message.
                var listData = batchSearchPrepaidCardList.Where(
                    t => t.enable != 1 && t.status != 1).ToList();
                // A batch search replaces the whole list, unlike a single search, which adds to
                // it. Cards whose rule is missing (uid 0) or fails ValidateInBuy are skipped
                // silently.
                Items.Clear();
                foreach (var t in listData)
                {
                    var rule = PrepaidCardManager.GetPrepaidCardRuleByUId(t.ruleUid);
                    if (rule.uid > 0 && PrepaidCardManager.ValidateInBuy(rule, out msg))
                    {
                        AddPrepaidCardToList(t, rule);
                    }
                }
                RefreshSummary();
                return true;
            }
            AppMessageBox.Show("批量查询不到预付卡".Localize(), FormStartPosition.CenterScreen);
            return false;
        }

        /// <summary>
        /// Looks up one card number and adds it only when it is not already listed, not activated,
        /// not disabled, and has a rule that passes ValidateInBuy. The first failing check's
        /// message is returned in msg and shown.
        /// </summary>
        private bool DoSingleSearch(string cardNOStart, out string msg)
        {
            msg = string.Empty;
            // This check runs before querying, so a number already in the list costs no service
            // call.
            if (IsExistCardNO(cardNOStart))
            {
                AppMessageBox.Show("该卡已在列表中！".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            PrepaidCardResult card = null;
            PrepaidCardRule rule = null;
            string workerMsg = string.Empty;
            if (WaitingWorkerThread.Lock("查询预付卡".Localize(), "系统正在查询预付卡，请稍后...".Localize(), () =>
            {
                card = PrepaidCardManager.QueryPrepaidCard(cardNOStart, out workerMsg);
                if (card == null) return false;
                // Checked again using the number the service returns, since that value, not the
                // typed text, is what is stored in the list.
                if (IsExistCardNO(card.cardNumber))
                {
                    workerMsg = "该卡已在列表中！".Localize();
                    return false;
                }
                if (card.enable == 1)
                {
                    workerMsg = "该卡已被激活，不可重复销售！".Localize();
                    return false;
                }
                if (card.status == 1)
                {
                    workerMsg = "该卡已被禁用，不可重复销售！".Localize();
                    return false;
                }
                rule = PrepaidCardManager.GetPrepaidCardRuleByUId(card.ruleUid);
                if (rule.uid == 0)
                {
                    workerMsg = "找不到匹配的规则！".Localize();
                    return false;
                }
                // The rule's own purchase check decides the result, and its message becomes
                // workerMsg when it fails.
                return PrepaidCardManager.ValidateInBuy(rule, out workerMsg);
            }, 0, false))
            {
                AddPrepaidCardToList(card, rule);
                RefreshSummary();
                return true;
            }
            msg = workerMsg;
            AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
            return false;
        }

        /// <summary>
        /// New cards go to the top, so the latest card appears first. A duplicate number is
        /// ignored. This method does not recompute the summary; each caller calls RefreshSummary
        /// afterwards.
        /// </summary>
        private void AddPrepaidCardToList(PrepaidCardResult card, PrepaidCardRule rule)
        {
            if (IsExistCardNO(card.cardNumber)) return;
            var item = new PrePaidCardBuyItemViewModel(this, card, rule);
            Items.Insert(0, item);
            RaiseNotifyPropertyChanged("HasItems");
        }

        /// <summary>
        /// Ignores null and items not in the list. After a removal the summary is recomputed, so
        /// the count, the total and the payment amount follow.
        /// </summary>
        internal void RemoveItem(PrePaidCardBuyItemViewModel item)
        {
            if (item == null || !Items.Contains(item)) return;
            Items.Remove(item);
            RefreshSummary();
        }

        /// <summary>
        /// Card numbers are compared ordinally and ignoring case, so "yfk001" and "YFK001" count as
        /// the same card.
        /// </summary>
        private bool IsExistCardNO(string cardNO)
        {
            return Items.Any(o => string.Equals(o.CardNumber, cardNO, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Recomputes the count and total from the selected rows only. For example, selected sell
        /// prices of 100 and 50 give SelectedCount 2 and TotalAmount 150. An empty list never
        /// counts as all selected.
        /// </summary>
        public void RefreshSummary()
        {
            decimal oldAmount = TotalAmount;
            SelectedCount = Items.Count(o => o.IsSelected);
            TotalAmount = Items.Where(o => o.IsSelected).Sum(o => o.SellPrice);
            bool allSelected = Items.Count > 0 && Items.All(o => o.IsSelected);
            if (isAllSelected != allSelected)
            {
                isAllSelected = allSelected;
                RaiseNotifyPropertyChanged("IsAllSelected");
            }
            RaiseNotifyPropertyChanged("HasItems");
            // The payment module is updated only when the total actually changes, which avoids a
            // call every time the selection is recomputed.
            if (oldAmount != TotalAmount) SyncOrderAmountToPaymentModule();
        }

        private void SyncOrderAmountToPaymentModule()
        {
            string msg = null;
            // The context's requested amount is updated even before the proxy exists. The proxy is
            // updated only after it has been created and has a payment methods panel, and a
            // failure is logged rather than shown.
            if (Context != null) Context.SetRequestOrderAmount(TotalAmount, out msg);
            if (paymentModuleProxy == null || paymentModuleProxy.PaymentMethodsPanel == null) return;
            if (!paymentModuleProxy.ChageOrderAmount(TotalAmount, out msg) && !string.IsNullOrEmpty(msg))
                LoggerFactory.GetLogger().ErrorAsync("购买预付卡同步支付金额失败：" + msg);
        }

        /// <summary>
        /// Validation runs in a fixed order and stops at the first failure. Only the zero sell
        /// price question and the final confirmation let the cashier choose; every other check just
        /// shows a message.
        /// </summary>
        private bool Validate()
        {
            if (Items.Count(o => o.IsSelected) == 0)
            {
                AppMessageBox.Show("请先选择预付卡！".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            // A sell price of 0 or less is allowed after confirmation, for example for cards given
            // away, while a face amount of 0 or less is rejected below.
            if (Items.Any(o => o.IsSelected && o.SellPrice <= 0))
            {
                if (AppMessageBox.Show("存在售价为0的预付卡，是否继续购买？".Localize(), "提示".Localize(), "继续购买".Localize(), "取消".Localize()) != System.Windows.Forms.DialogResult.OK)
                    return false;
            }
            if (Items.Any(o => o.IsSelected && o.CardAmount <= 0))
            {
                AppMessageBox.Show("面值为0的预付卡不允许购买！".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            // Reading the PaymentModuleProxy property here creates the proxy if it does not exist
            // yet.
            if (PaymentModuleProxy == null || PaymentModuleProxy.PaymentMethodsPanel == null)
            {
                AppMessageBox.Show("没有可用于购买预付卡的支付方式，请去云端设置支付方式！".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            var payment = Context != null ? Context.SelectedPayments?.FirstOrDefault() : null;
            if (payment == null)
            {
                AppMessageBox.Show("请选择支付方式！".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            // When a member is selected and the first payment's code is 2 (the code comment calls
            // it designated-person consumption), the member's balance must cover the whole total.
            if (GlobalProperty.CURRENTCUSTOMER != null && GlobalProperty.CURRENTCUSTOMER.UId > 0 && payment.GetPaymentCode() == 2)//指定人消费
            {
                if (GlobalProperty.CURRENTCUSTOMER.Money < TotalAmount)
                {
                    AppMessageBox.Show("当前会员余额不足！".Localize(), FormStartPosition.CenterScreen);
                    return false;
                }
            }
            var settingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();

            // The default for the guider reminder setting is "1" only in the life-service industry
            // version. If the cashier cancels the guider selection, the purchase stops here.
            if (SelectedGuider == null && settingRepo.GetValue(SystemSettingKey.RemindToSelectGuider, PosClientContext.IndustryVersion == IndustryVersion.LifeService ? "1" : "0") == "1")
            {
                SelectedGuider = frmGuider.SelectGuider(false);
                if (SelectedGuider == null) return false;
            }
            string confirmMsg = string.Format("共{0}张预付卡，总额{1}".Localize(), SelectedCount, TotalAmountText);
            return AppMessageBox.Show(confirmMsg, "再次确认".Localize(), "支付并购买".Localize(), "取消".Localize()) == System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Every step gates the next one: validation, building the request, payment, and then
        /// activation. Payment failures return quietly because DoPay has already shown its own
        /// message; build and activation failures show msg.
        /// </summary>
        private void ConfirmBuy()
        {
            if (!Validate()) return;
            string msg = string.Empty;
            var requestModel = new ActivatePrepaidCardRequestModel(SecurityContext.Account);
            var saveInvoiceRequestModel = new SaveInvoiceContentRequestModel(SecurityContext.Account);
            // Only the first selected payment is used, both to build the request and to resolve
            // the payment result afterwards.
            var payment = Context.SelectedPayments.FirstOrDefault();
            if (!BuildActivateRequest(payment, requestModel, saveInvoiceRequestModel, out msg))
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                return;
            }
            // The request is serialized into ExtraData before paying, so the JSON holds the fields
            // set in BuildActivateRequest and not the payment results that FillPaymentResult adds
            // after payment.
            Context.BusinessType = "batchactivatecard";
            Context.ExtraData = JsonConvert.SerializeObject(requestModel);
            Context.body = SecurityContext.Account.Company + " " + "购买预付卡".Localize();
            PrePaidCardBuyPaymentOrder payOrder;
            // Pays the current total through the payment module. On success payOrder is the
            // context's order, whose first payment supplies the result details.
            if (!DoPay(TotalAmount, out payOrder)) return;
            var payment2 = payOrder != null && payOrder.Paymemts != null ? payOrder.Paymemts.FirstOrDefault() : null;
            FillPaymentResult(requestModel, payment, payment2);

            bool success;
            // For the GreenPoints payment type only the invoice content is saved here; the
            // activation call runs only for other payment types.
            if (payment.PayMethodType == PayMethodType.GreenPoints)
            {
                success = SaveInvoiceContent(saveInvoiceRequestModel, out msg);
            }
            else
            {
                success = WaitingWorkerThread.Lock("激活预付卡".Localize(), "系统正在激活预付卡，请稍后...".Localize(), () =>
                {
                    return ActivateCard(requestModel, saveInvoiceRequestModel, out msg);
                }, 0, false);
            }
            
            if (success)
            {
                // After success the ticket is printed if requested, the purchase is recorded
                // locally, and the global customer is replaced with a new Customer before the
                // window closes with DialogResult true.
                if (IsPrintTicket) Printer();
                RecordActivatePrepaidCard(requestModel);
                AppMessageBox.Show("购卡成功！".Localize(), FormStartPosition.CenterScreen);
                GlobalProperty.CURRENTCUSTOMER = new Customer();
                if (Window != null)
                {
                    Window.DialogResult = true;
                    Window.Close();
                }
            }
            else
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
            }
        }

        /// <summary>
        /// Fills the activation request and the invoice content from the selected rows. Each row
        /// becomes one activation entry, with its own new uid and the sell price as the received
        /// amount, plus one invoice line with quantity 1. Only a null payment fails.
        /// </summary>
        private bool BuildActivateRequest(IPayment payment, ActivatePrepaidCardRequestModel requestModel, SaveInvoiceContentRequestModel saveInvoiceRequestModel, out string msg)
        {
            msg = string.Empty;
            if (payment == null)
            {
                msg = "请选择支付方式！".Localize();
                return false;
            }
            var activateCardInfos = new List<ActivatePrepaidCardRequestModel.ActivateCardInfo>();
            var invoiceContent = new InvoiceContent();
            var invoiceItems = new List<InvoiceItem>();
            // A null global customer is sent as buyer uid 0, and no guider is sent as a null
            // guider uid.
            requestModel.buyerCustomerUid = GlobalProperty.CURRENTCUSTOMER == null ? 0 : GlobalProperty.CURRENTCUSTOMER.UId;
            requestModel.cashierUid = Cashier.Current.UId;
            requestModel.guiderUid = SelectedGuider == null ? (long?)null : SelectedGuider.UId;
            requestModel.remark = Remark;
            requestModel.payMethodCode = payment.PaymentName;
            requestModel.payMethodRealCode = payment.GetPaymentCode();
            // Stored in a field as well as in the invoice, so Printer can build the QR link to
            // this same invoice content.
            invoiceContentUid = UIdGenerator.CreateNew();
            invoiceContent.uid = invoiceContentUid;
            invoiceContent.createDateTime = DateTime.Now;
            foreach (var item in Items.Where(o => o.IsSelected))
            {
                activateCardInfos.Add(new ActivatePrepaidCardRequestModel.ActivateCardInfo
                {
                    uid = UIdGenerator.CreateNew(),
                    cardUid = item.CardUid,
                    reciveAmount = item.SellPrice
                });
                invoiceItems.Add(new InvoiceItem
                {
                    itemName = String.Format("预付卡({0})".Localize(), item.CardNumber),
                    quantity = 1,
                    price = item.SellPrice
                });
            }
            requestModel.activateCardInfos = activateCardInfos;
            // A new group uid ties together all cards activated in this purchase.
            requestModel.activeGroupUid = UIdGenerator.CreateNew();
            invoiceContent.items = invoiceItems;
            saveInvoiceRequestModel.invoiceContent = invoiceContent;
            return true;
        }

        /// <summary>
        /// The payment name falls back from the ticket's PayMethodName to its PayMethod and then to
        /// the selected payment's name. The code comes from the ticket when it has one and from the
        /// selected payment otherwise. Without a ticket payment, the order numbers and payment id
        /// stay unset.
        /// </summary>
        private void FillPaymentResult(ActivatePrepaidCardRequestModel requestModel, IPayment payment, TicketPayment ticketPayment)
        {
            lastPayMethodName = ticketPayment != null ? (ticketPayment.PayMethodName ?? ticketPayment.PayMethod ?? payment.PaymentName) : payment.PaymentName;
            lastPayMethodCode = ticketPayment != null && ticketPayment.PayMethodCode.HasValue ? ticketPayment.PayMethodCode.Value : payment.GetPaymentCode();
            requestModel.payMethodCode = lastPayMethodName;
            requestModel.payMethodRealCode = lastPayMethodCode;
            if (ticketPayment == null) return;
            requestModel.externalOrderNo = ticketPayment.externalOrderNo;
            requestModel.localOrderNo = ticketPayment.localOrderNo;
            // A payment id of 0 is sent as an empty string rather than "0".
            requestModel.paymentId = ticketPayment.PaymentId == 0 ? string.Empty : ticketPayment.PaymentId.ToString();
        }

        /// <summary>
        /// Sets the order amount, then starts payment. The application state is Paying only while
        /// the payment module runs and is set back to InShoppingcart in finally, whatever the
        /// outcome. Exceptions are logged and shown as a generic payment failure.
        /// </summary>
        private bool DoPay(decimal buyPrice, out PrePaidCardBuyPaymentOrder order)
        {
            order = null;
            string msg = string.Empty;
            try
            {
                bool change = PaymentModuleProxy.ChageOrderAmount(buyPrice, out msg);
                if (!change)
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return false;
                }
                // Set only after the amount change succeeds, so a rejected amount never marks the
                // application as paying.
                PosClientContext.ApplicationState = ApplicationState.Paying;
                change = PaymentModuleProxy.StartPay();
                if (!change)
                {
                    return false;
                }
                // Reached only when StartPay returns true. A false result returns without a
                // message.
                order = Context.GetOrder();
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("购买预付卡支付异常".Localize(), ex);
                AppMessageBox.Show("支付失败！".Localize(), FormStartPosition.CenterScreen);
                return false;
            }
            finally
            {
                PosClientContext.ApplicationState = ApplicationState.InShoppingcart;
            }
        }

        /// <summary>
        /// Returns true as soon as activation succeeds. The invoice save that follows has its
        /// result ignored, but it overwrites msg.
        /// </summary>
        private bool ActivateCard(ActivatePrepaidCardRequestModel requestModel, SaveInvoiceContentRequestModel saveInvoiceRequestModel, out string msg)
        {
            if (PrepaidCardManager.ActivateCard(requestModel, out msg))
            {
                PrepaidCardManager.SaveInvoiceContent(saveInvoiceRequestModel, out msg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used on the GreenPoints path, where saving the invoice content is the only call made.
        /// </summary>
        private bool SaveInvoiceContent(SaveInvoiceContentRequestModel saveInvoiceRequestModel, out string msg)
        {
            return PrepaidCardManager.SaveInvoiceContent(saveInvoiceRequestModel, out msg);
        }

        /// <summary>
        /// Writes one local header record whose pay amount is the sum of the received amounts, then
        /// one line per activated card, linked to the header by the header's newly generated uid.
        /// </summary>
        private void RecordActivatePrepaidCard(ActivatePrepaidCardRequestModel requestModel)
        {
            var activatePrepaidCard = new ActivatePrepaidCard
            {
                Uid = UIdGenerator.CreateNew(),
                cashierUid = requestModel.cashierUid,
                guiderUid = requestModel.guiderUid ?? 0,
                payMethodCode = requestModel.payMethodCode,
                payMethodRealCode = requestModel.payMethodRealCode,
                remark = requestModel.remark,
                payAmount = requestModel.activateCardInfos == null
                    ? 0
                    : requestModel.activateCardInfos.Sum(t => t.reciveAmount),
                createTime = DateTime.Now,
            };
            var repositories = ObjectsContainer.GetObject<IActivatePrepaidCardRepository>();
            repositories.AddActivatePrepaidCard(activatePrepaidCard);

            var repositorys = ObjectsContainer.GetObject<IActivatePrepaidCardListRepository>();
            foreach (var activateCardInfo in requestModel.activateCardInfos)
            {
                var activatePrepaidCardList = new ActivatePrepaidCardList
                {
                    ActivatePrepaidCardUid = activatePrepaidCard.Uid,
                    Uid = activateCardInfo.uid,
                    cardUid = activateCardInfo.cardUid,
                    reciveAmount = activateCardInfo.reciveAmount
                };
                repositorys.AddActivatePrepaidCardList(activatePrepaidCardList);
            }
        }

        /// <summary>
        /// Builds the purchase ticket as plain text sized to GlobalProperty.TicketPrintSize and
        /// queues it on the app printer. It uses the fields FillPaymentResult and
        /// BuildActivateRequest left behind, so it must run after both.
        /// </summary>
        private void Printer()
        {
            StringBuilder sb = new StringBuilder();
            int iWidth = GlobalProperty.TicketPrintSize;
            // The dash separator is passed through SubStr with the ticket width, so the separator
            // line is sized for the ticket.
            string splits = StringHelper.SubStr("-----------------------------------------------", iWidth, "");
            sb.AppendFormat("门店：{0}\n".Localize(), SecurityContext.Account.Company);
            sb.AppendFormat("收银员：{0}\n".Localize(), Cashier.Current.Name);
            if (SelectedGuider != null)
                sb.AppendFormat("导购员：{0}\n".Localize(), SelectedGuider.Name);
            //支付方式为储值卡会员且选中了指定会员才需要显示会员信息
            if (GlobalProperty.CURRENTCUSTOMER != null && GlobalProperty.CURRENTCUSTOMER.UId > 0 && lastPayMethodCode == 2)
                sb.AppendFormat("储值卡会员：{0}\n".Localize(), GlobalProperty.CURRENTCUSTOMER.Number);
            sb.AppendFormat("购买时间：{0}\n".Localize(), DateTime.Now.ToString("yy-MM-dd HH:mm"));
            sb.AppendLine(splits);
            sb.AppendLine("* 本次购买的预付卡：".Localize());
            foreach (var item in Items.Where(o => o.IsSelected))
            {
                sb.Append("No. ");
                sb.Append(item.CardNumber);
                sb.Append("(");
                sb.Append("面值：".Localize());
                sb.Append(AppConvert.ToMoney(item.CardAmount));
                sb.Append(")");
                sb.AppendLine();
                sb.Append("  ");
                // The card name is padded to the width minus 20 and the price is padded left to 16
                // columns. On a 32-column ticket the name gets 12 columns.
                sb.Append(StringHelper.PadRight(item.CardName, iWidth - 20, " "));
                sb.Append(StringHelper.PadLeft(AppConvert.ToMoney(item.SellPrice), 16, " "));
                sb.AppendLine();
            }
            sb.AppendLine(splits);
            sb.AppendFormat("总数：{0}".Localize(), SelectedCount);
            sb.AppendLine();
            // The total is padded to the width minus 26 and the payment method text is padded left
            // to 18 columns, so both fit on one line.
            sb.AppendFormat("总额：{0}".Localize(), StringHelper.PadRight(AppConvert.ToMoney(TotalAmount), iWidth - 26, " "));
            sb.Append(StringHelper.PadLeft(string.Format("支付方式：{0}".Localize(), lastPayMethodName), 18, " "));
            sb.AppendLine();
            //根据参数决定是否打印开票二维码
            var storeSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Read straight from the settings repository, the same setting that
            // IsPrintQrCodeInPrepaidCardBuy exposes.
            if (storeSettingRepository.GetValue(SystemSettingKey.PrintQrCodeInPrepaidCardBuy) == "1")
            {
                sb.AppendFormat("如需开票请扫描下方二维码".Localize());
                sb.AppendLine();
                // The doubled braces produce literal braces around the invoice URL, which carries
                // the account and the invoiceContentUid saved with this purchase.
                sb.Append(string.Format("#QRC{{{0}?account={1}&invoiceContentUid={2}}}",
                           APIHelper.GetInvoiceApiUrl(), SecurityContext.Account.Account, invoiceContentUid));
            }
            string typeName = "充值预付卡".Localize();
            // For one specific application edition string, the card word in the ticket type name
            // is replaced with the localized group card word.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix")
                typeName = typeName.Replace("预付卡".Localize(), "集团卡".Localize());
            // Whether the payment code equals 1 is passed as the third argument to the printer
            // queue.
            AppPrinter.getAppPrinter().AddTicketItem(typeName, new TextTemp(sb.ToString()), lastPayMethodCode == 1, 0,
                false, "");
        }

        #region 读卡逻辑

        /// <summary>
        /// A one-shot read under the waiting dialog. Only a non-empty card number counts as
        /// success; otherwise the device message, or the default "read failed" text, is shown.
        /// </summary>
        private void ReadCard(bool writeEndCardNumber = false)
        {
            string msg = "读卡失败，请重试".Localize();
            string cardNoInfo = string.Empty;
            if (WaitingWorkerThread.Lock("读卡".Localize(),
                "系统正在进行读卡，请稍后...".Localize(), () =>
                {
                    var localDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
                    cardNoInfo = localDeviceServices.ReadCardNumber(out msg);
                    return !string.IsNullOrEmpty(cardNoInfo);
                }, 8, false))
            {
                // The read number goes to the end field only when the caller asked for it. In
                // single mode the search runs straight away, while in batch mode the cashier still
                // has to start the search.
                if (writeEndCardNumber) EndCardNumber = cardNoInfo;
                else StartCardNumber = cardNoInfo;
                //非批次查询下读卡自动查询
                if (!IsBatchSearch) DoSearch();
            }
            else
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
            }
        }

        /// <summary>
        /// Starts looping reads only when IC cards are in use and the looping setting is "1".
        /// Otherwise it does nothing, leaving any current loop alone.
        /// </summary>
        private void ResetICReader()
        {
            if (!IsICReader) return;
            var storeSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (storeSettingRepository.GetValue(SystemSettingKey.IsLoopICReaderInPrepaidCardBuy) == "1")
                LoopCardReaders();
        }

        /// <summary>
        /// 循环读卡
        /// </summary>
        private void LoopCardReaders()
        {
            // The cached delegate is created once and reused for every restart.
            if (readCallback == null) readCallback = AutoReadCardNoCallBack;
            var localDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
            localDeviceServices.AutoReadCardNumber(readCallback);
        }

        /// <summary>
        /// Handles each card number the looping reader delivers: it fills the field chosen by mode
        /// and SetReadCardTarget and, in single mode, searches at once.
        /// </summary>
        private void AutoReadCardNoCallBack(ReadCardResponseModel response)
        {
            // Failed reads and empty numbers are dropped without a message, since the loop keeps
            // running in the background.
            if (!response.State || string.IsNullOrEmpty(response.CardNo)) return;
            // The same number delivered again is ignored, so a card left on the reader is not
            // searched repeatedly.
            if (lastReadCardDeviceText == response.CardNo) return;
            lastReadCardDeviceText = response.CardNo;
            if (IsBatchSearch && writeReadCardToEndCardNumber) EndCardNumber = response.CardNo;
            else StartCardNumber = response.CardNo;
            // In batch mode the number is only filled in; the range search waits for the cashier.
            if (IsBatchSearch) return;
            DoSearch();
        }

        /// <summary>
        /// Any exception from the device service is swallowed, so closing the window or changing
        /// the looping setting still goes ahead when the reader fails.
        /// </summary>
        private void StopAutoReadCardNumber()
        {
            try
            {
                var localDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
                localDeviceServices.StopAutoReadCardNumber();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Strips half-width and full-width yen signs and commas, then trims and parses. For
        /// example "￥1,200.50" becomes "1200.50" and then 1200.50. Null or empty text returns false
        /// with value 0.
        /// </summary>
        internal static bool TryParseMoney(string text, out decimal value)
        {
            value = 0;
            if (String.IsNullOrEmpty(text)) return false;
            text = text.Replace("¥", "").Replace("￥", "").Replace(",", "").Trim();
            return decimal.TryParse(text, out value);
        }

        #endregion 读卡逻辑
    }
}
