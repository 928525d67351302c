/*
 * Keeps the list of gift coupons being sold at the till and shows it to the views six rows at a
 * time; the list is filled either one code at a time or as a range of codes of one coupon type.
 * Each search asks ICouponServices and wraps every PromotionCouponDto it finds in a
 * ShoppingCardItemViewModel. It then resets or moves the page and raises the change notices for
 * that page's rows and paging flags. IsBatch decides which list SoldCoupons, and so TotalAmount,
 * reads. PaymentModuleProxy is built lazily from TotalAmount, so the coupons sold must be settled
 * before it is first read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch.ViewModels.Customers.RechargeCard;
using PosTouch.Views;

namespace PosTouch.ViewModels.ShoppingCard
{
    /// <summary>
    /// Selling gift coupons (PromotionCouponPage: PromotionCouponSingleView, PromotionCouponBatchView,
    /// PromotionCouponPayView). One by one: each code searched (ICouponServices.GetShoppingCardCouponDto) is added to
    /// the coupons sold, once. In a batch: the coupons of one coupon type from CouponBegin to CouponEnd
    /// (GetShoppingCardCouponDtoList); the type is the one of the begin code (CouponText) until it is changed. Both
    /// lists are shown a page at a time. The coupons sold are paid through the payment module (PaymentModuleProxy) for
    /// the sum of their prices.
    /// </summary>
    public class PromotionCouponViewModel : BaseWinFormViewModel<PromotionCouponViewModel>
    {
        /// <summary>
        /// Rows per page in both lists; page n shows items n*6 to n*6+5, so page 1 of 8 coupons
        /// shows items 6 and 7.
        /// </summary>
        private const int PageSize = 6;
        /// <summary>State of the coupon codes that can still be sold.</summary>
        private const int UnsoldCodeState = 0;

        /// <summary>
        /// Readonly, and SearchCode only appends to it; unlike batchCoupons it is never replaced,
        /// so coupons found one by one stay across batch searches and mode changes.
        /// </summary>
        private readonly List<ShoppingCardItemViewModel> singleCoupons = new List<ShoppingCardItemViewModel>();
        /// <summary>
        /// Replaced as a whole by SetBatch on every batch search or reset, never edited in place.
        /// </summary>
        private List<ShoppingCardItemViewModel> batchCoupons = new List<ShoppingCardItemViewModel>();
        /// <summary>
        /// Zero-based page indexes into singleCoupons and batchCoupons; only SetSinglePage and
        /// SetBatchPage change them, and those also raise the notices the paged views need.
        /// </summary>
        private int singlePage;
        private int batchPage;
        private string code;
        private string couponBegin;
        private string couponEnd;
        private string couponText;
        private string message;
        private bool isBatch;
        private bool isEnableChangePirce;
        /// <summary>
        /// Coupon type uid for batch searches; null until the first batch search resolves it from
        /// the begin code, and set back to null by ShowShoppingCardListCommand.
        /// </summary>
        private long? batchCouponUid;
        /// <summary>
        /// Created on the first read of PaymentModuleProxy and kept afterwards.
        /// </summary>
        private PaymentModuleProxy paymentModuleProxy;

        public string Code
        {
            get { return code; }
            set { code = value; NotifyPropertyChanged(o => o.Code); }
        }

        public string CouponBegin
        {
            get { return couponBegin; }
            set { couponBegin = value; NotifyPropertyChanged(o => o.CouponBegin); }
        }

        public string CouponEnd
        {
            get { return couponEnd; }
            set { couponEnd = value; NotifyPropertyChanged(o => o.CouponEnd); }
        }

        /// <summary>The name of the coupon type of the batch.</summary>
        public string CouponText
        {
            get { return couponText; }
            private set { couponText = value; NotifyPropertyChanged(o => o.CouponText); }
        }

        /// <summary>Why the last search found nothing.</summary>
        public string Message
        {
            get { return message; }
            private set { message = value; NotifyPropertyChanged(o => o.Message); }
        }

        public bool IsBatch
        {
            get { return isBatch; }
            private set { isBatch = value; NotifyPropertyChanged(o => o.IsBatch); }
        }

        /// <summary>Whether the selling price of a coupon may be changed (the price column is shown).</summary>
        public bool IsEnableChangePirce
        {
            get { return isEnableChangePirce; }
            set { isEnableChangePirce = value; NotifyPropertyChanged(o => o.IsEnableChangePirce); }
        }

        public IEnumerable<ShoppingCardItemViewModel> SinglePromotionCouponitems
        {
            // Copies the current page into a new list on each read, so the view gets a fresh
            // collection when the page notice fires.
            get { return singleCoupons.Skip(singlePage * PageSize).Take(PageSize).ToList(); }
        }

        public bool PromotionCouponIsNotFirstPage
        {
            get { return singlePage > 0; }
        }

        public bool PromotionCouponHasNextPage
        {
            // True when items remain past this page: page 0 with 7 coupons gives 6 < 7, true; with
            // 6 coupons 6 < 6, false.
            get { return (singlePage + 1) * PageSize < singleCoupons.Count; }
        }

        public IEnumerable<ShoppingCardItemViewModel> Items
        {
            get { return batchCoupons.Skip(batchPage * PageSize).Take(PageSize).ToList(); }
        }

        public bool BatchIsNotFirstPage
        {
            get { return batchPage > 0; }
        }

        public bool BatchHasNextPage
        {
            get { return (batchPage + 1) * PageSize < batchCoupons.Count; }
        }

        /// <summary>The coupons being sold: the batch's in batch mode, else the ones searched one by one.</summary>
        public IEnumerable<ShoppingCardItemViewModel> SoldCoupons
        {
            // Returns the whole list, not a page, so the total and the payment cover every coupon
            // of the active mode.
            get { return IsBatch ? batchCoupons : singleCoupons; }
        }

        public decimal TotalAmount
        {
            // Sums RealPrice, so a changed price counts instead of SellingPrice; an empty list
            // sums to 0.
            get { return SoldCoupons.Sum(o => o.RealPrice); }
        }

        public IViewCommand SearchCommand
        {
            // Each read builds a new ActionCommand; the commands hold no state of their own.
            get { return new ActionCommand(o => SearchCode()); }
        }

        public IViewCommand BatchCommand
        {
            // Only switches the mode; both the batch list and the single list are kept.
            get { return new ActionCommand(o => IsBatch = true); }
        }

        public IViewCommand CloseBatchCommand
        {
            get { return new ActionCommand(o => IsBatch = false); }
        }

        public IViewCommand BatchSearchCommand
        {
            get { return new ActionCommand(o => SearchBatch()); }
        }

        /// <summary>Lets the next batch search take the coupon type of its begin code again.</summary>
        public IViewCommand ShowShoppingCardListCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    // Clearing the uid makes the next SearchBatch look up the begin code again;
                    // the empty batch also sets the batch page back to 0.
                    batchCouponUid = null;
                    CouponText = string.Empty;
                    SetBatch(new List<ShoppingCardItemViewModel>());
                });
            }
        }

        public IViewCommand PromotionCouponPreviousPageCommand
        {
            // The IsNotFirstPage and HasNextPage guards keep the page index inside its list even
            // if a paging command runs at the first or last page.
            get { return new ActionCommand(o => { if (PromotionCouponIsNotFirstPage) SetSinglePage(singlePage - 1); }); }
        }

        public IViewCommand PromotionCouponNextPageCommand
        {
            get { return new ActionCommand(o => { if (PromotionCouponHasNextPage) SetSinglePage(singlePage + 1); }); }
        }

        public IViewCommand BatchPreviousPageCommand
        {
            get { return new ActionCommand(o => { if (BatchIsNotFirstPage) SetBatchPage(batchPage - 1); }); }
        }

        public IViewCommand BatchNextPageCommand
        {
            get { return new ActionCommand(o => { if (BatchHasNextPage) SetBatchPage(batchPage + 1); }); }
        }

        public PaymentModuleProxy PaymentModuleProxy
        {
            get
            {
                // OrderAmount is TotalAmount at this first read; the same uid serves as OrderUid
                // and, as text, as OrderSN.
                if (paymentModuleProxy == null)
                {
                    long uid = UIdGenerator.CreateNew();
                    var context = new RechargePayment(new RechargeOrder { OrderUid = uid, OrderSN = uid.ToString(), OrderAmount = TotalAmount }, PaymentEntrance.BuyShoppingcardPayment);
                    // No owner window is passed.
                    paymentModuleProxy = PaymentModuleProxy.CreateInstance(context, PaymentEntrance.BuyShoppingcardPayment, (System.Windows.Window)null);
                }
                return paymentModuleProxy;
            }
        }

        /// <summary>Adds the coupon of Code to the coupons sold one by one; returns whether it was found.</summary>
        public bool SearchCode()
        {
            // Blank or whitespace input returns false and leaves Message as it was.
            var key = Code?.Trim();
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            string msg;
            var coupon = ObjectsContainer.GetObject<ICouponServices>().GetShoppingCardCouponDto(key, out msg);
            if (coupon == null)
            {
                // The service's own message wins; the localized not-found text is only the
                // fallback.
                Message = string.IsNullOrEmpty(msg) ? "没有找到对应礼券".Localize() : msg;
                return false;
            }
            Message = string.Empty;
            // A code already in the list is not added twice, yet the call still succeeds, clears
            // Code and moves to the last page.
            if (!singleCoupons.Any(o => o.Code == coupon.promotionCouponCode))
            {
                singleCoupons.Add(new ShoppingCardItemViewModel(coupon));
            }
            Code = string.Empty;
            // Shows the last page, where a new coupon lands: with 7 coupons, (7 - 1) / 6 = 1, the
            // second page; with 6 coupons, (6 - 1) / 6 = 0.
            SetSinglePage(singleCoupons.Count == 0 ? 0 : (singleCoupons.Count - 1) / PageSize);
            return true;
        }

        /// <summary>Lists the coupons from CouponBegin to CouponEnd; returns whether any was found.</summary>
        public bool SearchBatch()
        {
            var begin = CouponBegin?.Trim();
            var end = CouponEnd?.Trim();
            // Both ends are required; a missing end leaves the current batch untouched.
            if (string.IsNullOrEmpty(begin) || string.IsNullOrEmpty(end))
            {
                Message = "请输入起始和终止礼券券号".Localize();
                return false;
            }
            var services = ObjectsContainer.GetObject<ICouponServices>();
            string msg;
            // The type is resolved only once: later searches reuse batchCouponUid and CouponText
            // even if the begin code now belongs to another type, until
            // ShowShoppingCardListCommand clears them.
            if (batchCouponUid == null)
            {
                var first = services.GetShoppingCardCouponDto(begin, out msg);
                if (first == null)
                {
                    Message = string.IsNullOrEmpty(msg) ? "没有找到对应礼券".Localize() : msg;
                    return false;
                }
                batchCouponUid = first.uid;
                CouponText = first.name;
            }
            // Asks only for codes in the UnsoldCodeState state; a null result counts as none
            // found.
            var coupons = services.GetShoppingCardCouponDtoList(batchCouponUid.Value, begin, end, UnsoldCodeState, out msg) ?? new List<PromotionCouponDto>();
            // Message is cleared when something was found; otherwise it takes the service message
            // or the fallback.
            Message = coupons.Count > 0 ? string.Empty : (string.IsNullOrEmpty(msg) ? "没有找到对应礼券".Localize() : msg);
            // Even an empty result replaces the previous batch and returns to page 0.
            SetBatch(coupons.Select(o => new ShoppingCardItemViewModel(o)).ToList());
            return coupons.Count > 0;
        }

        /// <summary>
        /// Replaces the batch list and shows its first page.
        /// </summary>
        private void SetBatch(List<ShoppingCardItemViewModel> coupons)
        {
            batchCoupons = coupons;
            SetBatchPage(0);
        }

        private void SetSinglePage(int page)
        {
            singlePage = page;
            // Raising all three notices here keeps the rows and both paging flags in step with the
            // new index.
            NotifyPropertyChanged(o => o.SinglePromotionCouponitems);
            NotifyPropertyChanged(o => o.PromotionCouponIsNotFirstPage);
            NotifyPropertyChanged(o => o.PromotionCouponHasNextPage);
        }

        private void SetBatchPage(int page)
        {
            batchPage = page;
            NotifyPropertyChanged(o => o.Items);
            NotifyPropertyChanged(o => o.BatchIsNotFirstPage);
            NotifyPropertyChanged(o => o.BatchHasNextPage);
        }
    }

    /// <summary>
    /// One gift coupon being sold: its code, name, validity and price (RealPrice, the selling price unless changed).
    /// </summary>
    public class ShoppingCardItemViewModel : BaseWinFormViewModel<ShoppingCardItemViewModel>
    {
        private decimal realPrice;

        /// <summary>
        /// RealPrice starts at the coupon's selling price; the coupon is read here, so it must not
        /// be null.
        /// </summary>
        public ShoppingCardItemViewModel(PromotionCouponDto coupon)
        {
            Coupon = coupon;
            realPrice = coupon.sellingPrice;
        }

        public PromotionCouponDto Coupon { get; private set; }

        public string Code
        {
            get { return Coupon.promotionCouponCode; }
        }

        public string Name
        {
            get { return Coupon.name; }
        }

        public string ValidDate
        {
            // Both dates in year-month-day form, joined by a spaced dash.
            get { return Coupon.startDate.ToString("yyyy-MM-dd") + " - " + Coupon.endDate.ToString("yyyy-MM-dd"); }
        }

        public decimal SellingPrice
        {
            get { return Coupon.sellingPrice; }
        }

        public decimal RealPrice
        {
            get { return realPrice; }
            // Settable so that a price other than the selling price can be charged; TotalAmount
            // sums these values again on every read.
            set { realPrice = value; NotifyPropertyChanged(o => o.RealPrice); }
        }
    }
}
