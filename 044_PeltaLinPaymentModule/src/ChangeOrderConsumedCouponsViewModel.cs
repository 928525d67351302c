/*
 * Drives the refund of coupons already consumed by a change order. The list view model builds one
 * selectable row per entry in the context's ChangeOrderInfo.ConsumedCouponInfos and totals the
 * paid and refunded amounts. StartRefundCommand clears all selections and opens a dialog. If the
 * user confirms, it revokes the selected promotion coupons in one ticket-service call, then
 * cancels each selected third-party coupon one at a time. After each success it updates the
 * payment context's coupon sets, refreshes the payment page, adds a refund record and rebuilds the
 * rows; a failure shows a message and stops, and earlier successful steps stay in place.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule
{
    public class ChangeOrderConsumedCouponsViewModel : Bindable
    {
        #region Fields
        /// <summary>
        /// Sum of PaidAmount over the consumed coupon infos, with null counted as 0; only
        /// RefreshData sets it.
        /// </summary>
        private decimal _paidTotalAmount;
        /// <summary>
        /// Sum of RefundAmount over the change order's refund records, with null counted as 0.
        /// </summary>
        private decimal _refundedTotalAmount;
        /// <summary>
        /// Cleared and refilled by every RefreshData, so row view models and their IsSelected flags
        /// do not survive a refresh.
        /// </summary>
        private readonly ObservableCollection<ChangeOrderConsumedCouponInfoViewModel> _consumedCoupons;

        private readonly PaymentPageViewModel _paymentPageViewModel;
        /// <summary>
        /// RefreshData reads change-order data through this context, while refund records are
        /// written through the page view model's Context.
        /// </summary>
        private readonly PaymentCaculateContext _context;
        #endregion

        #region Commands

        #region StartRefundCoupon
        private void StartRefundCoupon()
        {
            // Created once per refund attempt and sent as cancelUid with the promotion-coupon
            // revoke request.
            var requestSerial = UIdGenerator.CreateNew();
            #region 初始化数据
            // Every row starts unselected, so the dialog only sees choices made in it.
            ConsumedCoupons.ForEach(o => o.IsSelected = false);
            #endregion
            var result = Controller.OpenConsumedCouponsRefundDialog(this);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            // If nothing is selected after confirming, the method ends without any call or
            // message.
            if (ConsumedCoupons.Any(o => o.IsSelected))
            {
                string errorMsg = string.Empty;
                // Taken before the revoke step, because RefreshData there rebuilds the rows and
                // every selection is lost. A row with both a PromotionCoupon and a LocalOrderNo
                // appears in both this list and refundCouponCodes.
                var thirdPartyCouponInfos = ConsumedCoupons.Where(o => o.IsSelected && !string.IsNullOrEmpty(o.ChangeOrderConsumedCouponInfo?.LocalOrderNo)).Select(o => o.ChangeOrderConsumedCouponInfo).ToList();
                #region U券的撤销
                var refundCouponCodes = ConsumedCoupons.Where(o => o.IsSelected).Where(o => o.ChangeOrderConsumedCouponInfo.PromotionCoupon != null).Select(o => o.CouponCode).ToList();
                if (refundCouponCodes.Any())
                {
                    ITicketServices services = ObjectsContainer.GetObject<ITicketServices>();
                    // Returns false on failure and may fill errorMsg through ref; every selected
                    // promotion coupon is revoked against the original ticket in one request.
                    if (services.ChangeTicketRevokeCoupon(new ChangeTicketRevokeCouponRequest { cancelUid = requestSerial, ticketUid = _context.ChangeOrderInfo.OriginalTicket.UId, codeSet = refundCouponCodes }, ref errorMsg))
                    {
                        // Reapplies the context's selected coupons minus the revoked codes; the
                        // out amount and errorMsg from SetUseCoupons are not read afterwards.
                        var coupons = _context.SelectedCoupons.Where(o => !refundCouponCodes.Contains(o.PromotionCoupon.Code));
                        decimal x;
                        _context.SetUseCoupons(coupons, out x, out errorMsg);
                        _paymentPageViewModel.RefreshOrderDiscountAndPayments();
                        #region 增加退券记录
                        // These records carry no RefundAmount, so RefundedTotalAmount does not
                        // grow for promotion coupons.
                        ConsumedCoupons.Where(o => o.IsSelected && o.ChangeOrderConsumedCouponInfo.PromotionCoupon != null).ForEach(o =>
                        {
                            ChangeOrderInfo.AddCouponRefundRecord(new ChangeOrderCouponRefundRecord
                            {
                                CouponCode = o.CouponCode,
                                CouponName = o.CouponName,
                            });
                        });
                        #endregion
                        // Rebuilds the rows and recomputes both totals from the updated change
                        // order.
                        RefreshData();
                    }
                    else
                    {
                        // A generic failure text is used when the service supplies none.
                        if (string.IsNullOrEmpty(errorMsg))
                        {
                            errorMsg = "退券失败！";
                        }
                        Controller.ShowMessage(errorMsg);
                        // Returning here means no third-party coupon is cancelled if the revoke
                        // fails.
                        return;
                    }
                }
                #endregion
                #region 3方券的退款
                if (thirdPartyCouponInfos.Any())
                {
                    ICommonCouponServices commonCouponServices = ObjectsContainer.GetObject<ICommonCouponServices>();
                    // Coupons are cancelled one per request; a failure stops the loop, but coupons
                    // cancelled before it keep their records.
                    foreach (var thirdPartyCouponInfo in thirdPartyCouponInfos)
                    {
                        if (!commonCouponServices.PartialCancel(new ThirdPartyCouponPartialCancelRequest
                        {
                            payMethodCode = thirdPartyCouponInfo.PayMethodCode ?? 0,
                            localOrderNo = thirdPartyCouponInfo.LocalOrderNo,
                        }, ref errorMsg))
                        {
                            if (string.IsNullOrEmpty(errorMsg))
                            {
                                errorMsg = "退券失败！";
                            }
                            Controller.ShowMessage(errorMsg);
                            return;
                        }
                        // Drops the cancelled coupon from the context's used third-party coupons
                        // by LocalOrderNo; if that list is null, null is passed.
                        _context.SetUsedThirdCoupons(_context.UsedThirdCoupons?.Where(o => o.LocalOrderNo != thirdPartyCouponInfo.LocalOrderNo)?.ToList(), out errorMsg);
                        _paymentPageViewModel.RefreshPromotion();
                        #region 增加退券记录
                        // RefundAmount is the coupon's PaidAmount, so after a 20 coupon is
                        // cancelled, RefundedTotalAmount grows by 20 on the next RefreshData.
                        ChangeOrderInfo.AddCouponRefundRecord(new ChangeOrderCouponRefundRecord
                        {
                            CouponCode = thirdPartyCouponInfo.CouponCode,
                            CouponName = thirdPartyCouponInfo.CouponName,
                            RefundAmount = thirdPartyCouponInfo.PaidAmount,
                        });
                        #endregion
                        RefreshData();
                    }
                }
                #endregion
                // Shown once, only when every revoke and cancel succeeded.
                Controller.ShowMessage("退券成功！");
            }
        }
        #endregion

        #endregion
        #region Constructor

        public ChangeOrderConsumedCouponsViewModel(PaymentPageViewModel paymentPageViewModel,PaymentCaculateContext context)
        {
            _paymentPageViewModel = paymentPageViewModel;
            _context = context;
            _consumedCoupons = new ObservableCollection<ChangeOrderConsumedCouponInfoViewModel>();
            // The backing collection must exist before it is wrapped; the UI sees each Clear and
            // Add through this wrapper.
            ConsumedCoupons = new ReadOnlyObservableCollection<ChangeOrderConsumedCouponInfoViewModel>(_consumedCoupons);
            StartRefundCommand = new ActionCommand(StartRefundCoupon);
            // Fills rows and totals at once; a null context gives zero totals and no rows instead
            // of an exception.
            RefreshData();
        }
        #endregion
        #region Properties
        public decimal PaidTotalAmount
        {
            get { return _paidTotalAmount; }
            private set
            {
                if (_paidTotalAmount == value)
                {
                    return;
                }
                _paidTotalAmount = value;
                RaiseNotifyPropertyChanged("PaidTotalAmount");
            }
        }

        public decimal RefundedTotalAmount
        {
            get { return _refundedTotalAmount; }
            private set
            {
                if (_refundedTotalAmount == value)
                {
                    return;
                }
                _refundedTotalAmount = value;
                RaiseNotifyPropertyChanged("RefundedTotalAmount");
            }
        }

        public ReadOnlyObservableCollection<ChangeOrderConsumedCouponInfoViewModel> ConsumedCoupons { get; private set; }

        public ICommand StartRefundCommand { get; private set; }
        #endregion
        #region Methods
        /// <summary>
        /// Example: paid amounts 10, null and 5.5 give a PaidTotalAmount of 15.5. Null context,
        /// order or list gives 0 and an empty row list.
        /// </summary>
        public void RefreshData()
        {
            PaidTotalAmount = _context?.ChangeOrderInfo?.ConsumedCouponInfos?.Sum(o => o.PaidAmount ?? 0) ?? 0;
            RefundedTotalAmount = _context?.ChangeOrderInfo?.CouponRefundRecords?.Sum(o => o.RefundAmount ?? 0) ?? 0;
            var coupons = _context?.ChangeOrderInfo?.ConsumedCouponInfos?.Where(item => item != null).ToList() ?? new List<ChangeOrderConsumedCouponInfo>();
            ReplaceConsumedCoupons(coupons);
        }

        /// <summary>
        /// Skips null entries and treats a null sequence as empty.
        /// </summary>
        private void ReplaceConsumedCoupons(IEnumerable<ChangeOrderConsumedCouponInfo> coupons)
        {
            _consumedCoupons.Clear();
            foreach (var coupon in coupons ?? new List<ChangeOrderConsumedCouponInfo>())
            {
                if (coupon != null)
                {
                    _consumedCoupons.Add(new ChangeOrderConsumedCouponInfoViewModel(this, coupon));
                }
            }
        }
        #endregion
        #region Private
        private PaymentViewController Controller
        {
            get { return _paymentPageViewModel.Controller; }
        }

        private ChangeOrderInfo ChangeOrderInfo
        {
            get { return _paymentPageViewModel.Context.ChangeOrderInfo; }
        }
        #endregion
    }

    /// <summary>
    /// One selectable row in the consumed-coupon list; the dialog toggles it and StartRefundCoupon
    /// reads IsSelected and the wrapped info.
    /// </summary>
    public class ChangeOrderConsumedCouponInfoViewModel : Bindable
    {
        #region Fields
        private string _couponName;

        private bool _isSelected;

        private ChangeOrderConsumedCouponInfo _changeOrderConsumedCouponInfo;

        private ChangeOrderConsumedCouponsViewModel _changeOrderConsumedCouponsViewModel;

        #endregion

        #region Commands

        public ICommand SelectCommand { get; }
        #endregion
        #region Constructors
        public ChangeOrderConsumedCouponInfoViewModel(ChangeOrderConsumedCouponsViewModel changeOrderConsumedCouponsViewModel, ChangeOrderConsumedCouponInfo changeOrderConsumedCouponInfo)
        {
            _changeOrderConsumedCouponsViewModel = changeOrderConsumedCouponsViewModel;
            _changeOrderConsumedCouponInfo = changeOrderConsumedCouponInfo;
            // The name is copied once, while CouponCode is read from the wrapped info on each
            // access.
            CouponName = changeOrderConsumedCouponInfo.CouponName;
            SelectCommand = new UIKit.Commands.RelayCommand(SelectHandler);
        }
        #endregion
        #region Properties

        public string CouponName
        {
            get { return _couponName; }
            private set
            {
                _couponName = value;
                RaiseNotifyPropertyChanged("CouponName");
            }
        }

        public string CouponCode
        {
            get { return _changeOrderConsumedCouponInfo.CouponCode; }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }
        #endregion

        #region CommandHandler
        private void SelectHandler()
        {
            IsSelected = !IsSelected;
        }
        #endregion
        public ChangeOrderConsumedCouponInfo ChangeOrderConsumedCouponInfo
        {
            get { return _changeOrderConsumedCouponInfo; }
        }
    }
}
