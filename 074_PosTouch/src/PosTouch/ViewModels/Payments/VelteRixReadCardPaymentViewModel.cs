/*
 * Payment view model for a card payment where several cards can be used in one payment.
 * SelectCommand registers the payment with the context and opens the card panel with an empty
 * list. ReadCardCommand gets a card from a scanned QR payload or a physical card reader, queries
 * its balance and adds it to Cards. ConfirmPayAmountCommand totals the amounts entered on selected
 * cards and checks them against the outstanding payable. It then runs the payment calculation and
 * copies the selected cards into the payment's UseCards through SetUseAmount.
 * VelteRixCardViewModel is one row of that list, and VelteRixCardQRCode parses the scanned
 * payload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Core;
using PosTouch.Views;
using PeltaLin;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// Cards is the state shared by the commands: ReadCardCommand fills it, the user edits the
    /// rows, and CheckCardAmount and SetUseAmount read it.
    /// </summary>
    public class VelteRixReadCardPaymentViewModel : ThirdPayPosReadCardPaymentViewModel
    {
        //组合管理类
        private VelteRixCardPayment velteRixCardPayment;

        public VelteRixReadCardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            // Null when the payment is not a VelteRixCardPayment; SetUseAmount then does nothing, but
            // the balance query in ReadCardCommand would throw.
            velteRixCardPayment = payment as VelteRixCardPayment;
        }

        /// <summary>
        /// 读卡操作
        /// </summary> 
        public IViewCommand ReadCardCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The finally block clears ScanCode on every exit, including the early returns
                    // after a rejection.
                    try
                    {
                        //二维码内容
                        string card, code; string msg = string.Empty;
                        // ScanCode is parsed as a QR payload first; the card reader is used only
                        // when the parse gives no card number.
                        VelteRixCardQRCode cardInfo = VelteRixCardQRCode.Parse(ScanCode);
                        if (cardInfo != null && !string.IsNullOrEmpty(cardInfo.card))
                        {
                            // Rejects a scanned card whose number is already in the list.
                            if (Cards != null && Cards.Any(T => T.CardNo == cardInfo.card))
                            {
                                AppMessageBox.Show(LocalizeExtensions.Localize("读取卡号已存在列表内，请确认！"));
                                return;
                            }
                            card = cardInfo.card;
                            code = cardInfo.code;
                        }
                        else
                        {
                            //读取实体卡号
                            OneCardPassClass cardData = K8_E7umfCardDevice.ReadCardNumberBesides(ref msg);
                            // msg is filled by the reader through ref; its text is shown when
                            // present, otherwise a generic message.
                            if (cardData == null)
                            {
                                //读卡失败
                                if (!string.IsNullOrEmpty(msg)) AppMessageBox.Show(msg);
                                else AppMessageBox.Show(LocalizeExtensions.Localize("读取不到卡数据"));
                                return;
                            }
                            if (string.IsNullOrEmpty(cardData.CardNumber))
                            {
                                AppMessageBox.Show(LocalizeExtensions.Localize("卡号读取异常，请确认！"));
                                return;
                            }
                            // A card already in the list is rejected so its balance cannot be
                            // counted twice. QR-read cards are checked the same way.
                            if (Cards != null && Cards.Any(T => T.CardNo == cardData.CardNumber))
                            {
                                AppMessageBox.Show(LocalizeExtensions.Localize("读取卡号已存在列表内，请确认！"));
                                return;
                            }
                            // A password is required because the balance query sends it as Code.
                            if (string.IsNullOrEmpty(cardData.CardPassword))
                            {
                                AppMessageBox.Show(LocalizeExtensions.Localize("卡密码读取异常，请确认！"));
                                return;
                            }
                            // Set to the card number, though the finally block clears it again
                            // before the command ends.
                            ScanCode = cardData.CardNumber;
                            card = cardData.CardNumber;
                            code = cardData.CardPassword;
                        }

                        //查询余额
                        VelteRixCardCost velteRixCardCost = null;
                        // The waiting dialog runs the query; the branch follows the bool Lock
                        // returns, and the lambda returns true only when a card came back.
                        if (WaitingWorkerThread.Lock(
                            LocalizeExtensions.Localize("系统消息"),
                            LocalizeExtensions.Localize("正在查询卡余额，请稍等！"),
                            () =>
                            {
                                velteRixCardCost = velteRixCardPayment.QueryVelteRixCard(new VelteRixCardCost() { CardNO = card, Code = code }, ref msg);
                                return velteRixCardCost != null;
                            }))
                        {
                            // A card with zero or negative usable amount is reported and not
                            // added.
                            if (velteRixCardCost.CanUseAmount <= 0)
                            {
                                AppMessageBox.Show(LocalizeExtensions.Localize("卡可用余额不足，请确认！"));
                                return;
                            }
                            if (Cards == null) Cards = new ObservableCollection<VelteRixCardViewModel>();
                            // The new row starts selected with UseAmount 0 until the user enters
                            // an amount.
                            Cards.Add(new VelteRixCardViewModel(velteRixCardCost));
                        }
                        else
                        {
                            //查询卡失败
                            if (string.IsNullOrEmpty(msg)) AppMessageBox.Show(LocalizeExtensions.Localize("查询不到卡数据"));
                            else AppMessageBox.Show(msg);
                            return;
                        }
                    }
                    finally
                    {
                        ScanCode = "";
                    }
                });
            }
        }

        /// <summary>
        /// Reading this getter clears ScanCode. Once this view model is among the page's selected
        /// payments, the review command is returned instead.
        /// </summary>
        public override IViewCommand SelectCommand
        { 
            get
            {
                ScanCode = "";
                if (pageViewModel.SelectedPayments != null && pageViewModel.SelectedPayments.Contains(this))
                {
                    return this.ReviewCommand;
                }
                else
                {
                    return new ActionCommand(obj =>
                    {
                        // Each fresh selection starts with an empty card list.
                        Cards = new ObservableCollection<VelteRixCardViewModel>(); 
                        string msg;
                        // The context may refuse the payment; its message is shown and the panel
                        // stays closed.
                        if (!context.OnPaymentSelected(payment, out msg))
                        {
                            AppMessageBox.Show(msg);
                        }
                        else
                        {
                            HasOpreate = true;
                            this.UpdatePaymentContext();

                            //刷新优惠金额和已付金额布局文件
                            pageViewModel.RefreshOrderDiscountAndPayments();

                            //设置操作的页面数据
                            pageViewModel.PaymentOpratePageData = this;
                        }
                    });
                }
            }
        }

        public override IViewCommand ConfirmPayAmountCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    string msg;
                    //使用金额
                    decimal useAmount = 0;
                    // A failed check stops here; a passed check with a total of 0 unselects the
                    // payment instead.
                    if (!CheckCardAmount(out useAmount)) return;

                    if (useAmount <= 0)
                    {
                        ViewCommandExecutor.RunCommand(this.UnselectCommand, null);
                    }
                    else
                    {
                        decimal currentPayAmount = useAmount;
                        // Example: PayableAmount 100 and GetPaidAmount 30 leave 70, so entering 80
                        // across the cards is rejected.
                        decimal paybleAmount = context.PayableAmount - context.GetPaidAmount(this.payment);

                        if (currentPayAmount > paybleAmount)
                        { AppMessageBox.Show(LocalizeExtensions.Localize("Key_支付金额大于应支付金额", "Full", "支付金额大于应支付金额，请检查！")); return; }

                        // RequestPayAmount must be set before Caculate, which works from the
                        // context.
                        context.RequestPayAmount = currentPayAmount;
                        bool success = payment.Caculate(context, out msg);
                        if (!success)
                        {
                            AppMessageBox.Show(msg);
                            return;
                        }

                        if (!context.OnSelectedPaymentsChanged(payment, out msg))
                        {
                            AppMessageBox.Show(msg);
                            return;
                        }
                        // Runs only after the context accepted the change, so UseCards matches the
                        // confirmed amount.
                        SetUseAmount();

                        HasOpreate = false;
                        this.UpdatePaymentContext();

                        if (pageViewModel.SelectedPayments == null)
                        { pageViewModel.SelectedPayments = new List<PaymentViewModel>(); }

                        // Drops this entry and any whose payment the context no longer holds, then
                        // re-adds this one, so it appears exactly once.
                        pageViewModel.SelectedPayments.RemoveAll(o => !context.SelectedPayments.Contains(o.payment) || o == this);
                        pageViewModel.SelectedPayments.Add(this);
                        pageViewModel.RefreshOrderDiscountAndPayments();

                        pageViewModel.PaymentOpratePageData = pageViewModel;
                    }
                });
            }
        }

        /// <summary>
        /// 校验卡号的支付合计
        /// </summary>
        private bool CheckCardAmount(out decimal useAmount)
        {
            bool bResult = true;
            useAmount = 0;
            // An empty list passes with a total of 0, which makes ConfirmPayAmountCommand unselect
            // the payment.
            if (Cards == null || Cards.Count == 0) return true;
            foreach (VelteRixCardViewModel T in Cards)
            {
                if (!T.IsSelect) continue;
                //未使用
                if (T.UseAmount <= 0) continue;

                // Example: CanUseAmount 50 with UseAmount 60 shows the card number and returns
                // false; the partial total is then ignored by the caller.
                if (T.UseAmount > T.CanUseAmount)
                {
                    AppMessageBox.Show(string.Format(LocalizeExtensions.Localize("【{0}】填写金额大于可使用金额，请确认！"), T.CardNo));
                    bResult = false;
                    break;
                }
                useAmount += T.UseAmount;
            }
            return bResult;
        }

        /// <summary>
        /// 设置使用金额
        /// </summary>
        private void SetUseAmount()
        {
            if (velteRixCardPayment == null) return;
            if (Cards == null || Cards.Count == 0) return;
            // UseCards is rebuilt from scratch, and each selected card is copied with its current
            // UseAmount, including zero.
            velteRixCardPayment.UseCards = new List<VelteRixCardCost>();
            foreach (VelteRixCardViewModel T in Cards)
            {
                if (!T.IsSelect) continue;
                velteRixCardPayment.UseCards.Add(new VelteRixCardCost() { CardNO = T.CardNo, Code = T.Code, UseAmount = T.UseAmount });
            }
        }

        //读取的卡
        private ObservableCollection<VelteRixCardViewModel> cards;
        public ObservableCollection<VelteRixCardViewModel> Cards
        {
            get { return cards; }
            set
            {
                cards = value;
                // Raises change notification so bound views pick up a replaced list.
                this.NotifyPropertyChanged(T => this.Cards);
            }
        }
    }

    //二维码
    internal class VelteRixCardQRCode
    {
        public string card { get; set; }
        public string code { get; set; }
        public string expire_time { get; set; }
        /// <summary>
        /// Null or empty input returns null without parsing; otherwise a fixed sequence is removed
        /// before deserializing.
        /// </summary>
        public static VelteRixCardQRCode Parse(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonHelper.ToObjectOrDefault<VelteRixCardQRCode>(json.Replace("\\000026", ""), null);
        }
    }

    /// <summary>
    /// 昊立卡
    /// </summary>
    public class VelteRixCardViewModel : BaseWPFViewModel<VelteRixCardViewModel>
    {
        /// <summary>
        /// Copies number, password, balance and usable amount from the query result. IsSelect
        /// starts true, so a new card counts toward the total once an amount is entered.
        /// </summary>
        public VelteRixCardViewModel(VelteRixCardCost velteRixCardCost)
        {
            this.card = velteRixCardCost;
            this.CardNo = velteRixCardCost.CardNO;
            this.Code = velteRixCardCost.Code;
            this.Balance = velteRixCardCost.Balance;
            this.CanUseAmount = velteRixCardCost.CanUseAmount;
            this.IsSelect = true;
        }

        private VelteRixCardCost card { get; set; }


        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 可用金额
        /// </summary>
        public decimal CanUseAmount { get; set; }

        private decimal balance;
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance
        {
            get { return balance; }
            set
            {
                balance = value;
                // Notifies so bound views refresh the balance.
                this.NotifyPropertyChanged(T => this.Balance);
            }
        }

        /// <summary>
        /// 使用金额
        /// </summary>
        private decimal useAmount;
        public decimal UseAmount
        {
            get { return useAmount; }
            set
            {
                useAmount = value;
                // Notifies so bound views refresh the entered amount, which CheckCardAmount later
                // reads.
                this.NotifyPropertyChanged(T => this.UseAmount);
            }
        }

        /// <summary>
        /// 是否选择
        /// </summary>
        private bool isSelect;
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                // Notifies on selection change; only selected rows are totaled and copied into
                // UseCards.
                this.NotifyPropertyChanged(T => this.IsSelect);
            }
        }



    }

}
