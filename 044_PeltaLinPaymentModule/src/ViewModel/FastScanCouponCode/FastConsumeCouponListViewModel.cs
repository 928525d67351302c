/*
 * Backs a list of fast-consumed coupons that a caller can select and cancel. The constructor
 * merges third-party coupon records and pending-order promotion coupon costs into one observable
 * list, adding cashier details matched by UID. Check runs the caller's validation delegates over
 * the selected items. OnCancelCoupons cancels them, first in batches by coupon type where a batch
 * is allowed and then one at a time, and records the successes so GetCancelCoupons can return the
 * underlying records split by kind.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.PaymentModule.ViewModel.FastScanCouponCode
{
    public class FastConsumeCouponListViewModel : Bindable
    {
        private ObservableCollection<FastConsumeItemViewModel> coupons;
        /// <summary>
        /// Holds every item cancelled successfully across all OnCancelCoupons calls; only successes
        /// are added.
        /// </summary>
        List<FastConsumeItemViewModel> cancelCoupons = new List<FastConsumeItemViewModel>();

        public FastConsumeCouponListViewModel(IEnumerable<ThirdCouponInfo> thirdCouponInfos,
            IEnumerable<PendingOrderPromotionCouponCost> promotionCoupons)
        {
            var coupons = new List<FastConsumeItemViewModel>();

            // Cashiers are loaded once and searched in memory for each coupon.
            var cashiers = InstanceFactory.Current.GetInstance<ICashierRepository>().GetAllCashier();

            foreach (var info in thirdCouponInfos)
            {
                // FirstOrDefault gives null when no cashier has the UID, and the item is built
                // with that null.
                var cashier = cashiers.FirstOrDefault(o => o.UId == info.CashierUid);
                var item = new FastConsumeCouponViewModel(info, cashier);
                coupons.Add(item);
            }

            foreach (var info in promotionCoupons)
            {
                var cashier = cashiers.FirstOrDefault(o => o.UId == info.CashierUid);
                // OrderUid connects a promotion row to its pending order.
                var item = new FastConsumePromotionCouponViewModel(info, cashier) { OrderUid = info.PendingOrderUid };
                coupons.Add(item);
            }

            // Assigned through the property so that a change notification is raised.
            Coupons = new ObservableCollection<FastConsumeItemViewModel>(coupons);
        }

        public ObservableCollection<FastConsumeItemViewModel> Coupons
        {
            get
            {
                return coupons;
            }
            set
            {
                coupons = value;
                RaiseNotifyPropertyChanged("Coupons");
            }
        }

        /// <summary>
        /// Splits the recorded cancellations back into their source records, and items of neither
        /// known kind are skipped. For example, two cancelled third-party rows and one promotion
        /// row produce lists of 2 and 1.
        /// </summary>
        internal void GetCancelCoupons(out List<ThirdCouponInfo> cancelThirdCouponInfos, out List<PendingOrderPromotionCouponCost> cancelPromotionCoupons)
        {
            cancelThirdCouponInfos = new List<ThirdCouponInfo>();
            cancelPromotionCoupons = new List<PendingOrderPromotionCouponCost>();

            foreach (var item in cancelCoupons)
            {
                var couponItem = item as FastConsumeCouponViewModel;
                if (couponItem != null)
                {
                    cancelThirdCouponInfos.Add(couponItem.ThirdCouponInfo);
                }
                else
                {
                    var promotionCouponItem = item as FastConsumePromotionCouponViewModel;
                    if (promotionCouponItem != null)
                    {
                        cancelPromotionCoupons.Add(promotionCouponItem.CouponInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 检查是否能取消优惠券
        /// </summary>
        internal Func<PendingOrderPromotionCouponCost, Tuple<bool, string>> CheckPromotionCouponsOnCanceling { get; set; }

        /// <summary>
        /// 检查是否能取消优惠券
        /// </summary>
        internal Func<ThirdCouponInfo, Tuple<bool, string>> CheckThirdCouponInfosOnCanceling { get; set; }

        public bool Check(out string message)
        {
            message = string.Empty;
            // Empty selection passes. Otherwise third-party items are checked before promotion
            // items, and the first item whose Tuple.Item1 is false stops the check and returns its
            // Item2 as the message. A null delegate skips its kind.
            var cancelItems = coupons.Where(o => o.IsSelected).ToList();
            if (!cancelItems.Any())
                return true;

            if (CheckThirdCouponInfosOnCanceling != null)
            {
                var thirdCouponInfos = cancelItems.OfType<FastConsumeCouponViewModel>()
                    .Select(o => o.ThirdCouponInfo).ToList();
                foreach (var item in thirdCouponInfos)
                {
                    var result = CheckThirdCouponInfosOnCanceling(item);
                    if (!result.Item1)
                    {
                        message = result.Item2;
                        return false;
                    }
                }
            }

            if (CheckPromotionCouponsOnCanceling != null)
            {
                var promotionCouponInfos = cancelItems.OfType<FastConsumePromotionCouponViewModel>()
                    .Select(o => o.CouponInfo).ToList();
                foreach (var item in promotionCouponInfos)
                {
                    var result = CheckPromotionCouponsOnCanceling(item);
                    if (!result.Item1)
                    {
                        message = result.Item2;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 权限控制，只能由调用方进行操作
        /// </summary>
        public void OnCancelCoupons(out Dictionary<FastConsumeItemViewModel, string> errors, out Dictionary<FastConsumeItemViewModel, string> success)
        {
            // Both dictionaries are always created, so they come back empty, not null, when
            // nothing is selected.
            errors = new Dictionary<FastConsumeItemViewModel, string>();
            success = new Dictionary<FastConsumeItemViewModel, string>();
            string msg;
            var cancelItems = coupons.Where(o => o.IsSelected).ToList();
            if (!cancelItems.Any())
                return;

            // Only selected rows that support batch cancellation take part in batching.
            var batchCancels = cancelItems.OfType<IBatchCancelCoupon>().ToList();

            if (batchCancels.Any())
            {
                foreach (var group in batchCancels.GroupBy(o => o.CouponType).ToList())
                {
                    // The group's first item performs the batch for the whole group.
                    var coupon = group.FirstOrDefault();
                    if (coupon == null)
                    {
                        continue;
                    }

                    var groupCoupons = group.OfType<FastConsumeItemViewModel>().ToList();

                    // A group is batched only when every member is also a FastConsumeItemViewModel
                    // and the first item accepts the list. Otherwise its rows drop to single
                    // cancellation; for example, a group of 3 that CanBatchCancel rejects is
                    // cancelled with 3 separate Cancel calls.
                    if (groupCoupons.Count == group.Count()
                        && coupon.CanBatchCancel(groupCoupons))
                    {
                        Dictionary<FastConsumeItemViewModel, string> resultData;
                        var isSuccess = coupon.BatchCancel(groupCoupons, out resultData, out msg);
                        // Every returned entry goes to success or errors depending on the batch's
                        // single overall result. Dictionary.Add throws if a key is already
                        // present.
                        foreach (var item in resultData)
                        {
                            if (isSuccess)
                            {
                                success.Add(item.Key, item.Value);
                            }
                            else
                            {
                                errors.Add(item.Key, item.Value);
                            }
                        }
                    }
                }
            }

            var successCoupons = success.Keys.ToList();
            var errorsCoupons = errors.Keys.ToList();
            // Rows already in a batch result are excluded. A batched row that is missing from
            // resultData is still cancelled on its own here.
            foreach (var item in cancelItems.Where(o => !successCoupons.Contains(o) && !errorsCoupons.Contains(o)).ToList())
            {
                // IsSelected is checked again before each single Cancel call.
                if (!item.IsSelected)
                    continue;
                else if (!item.Cancel(out msg))
                    errors.Add(item, msg);
                else
                    success.Add(item, msg);
            }

            // Only successes are recorded, so failed rows stay out of GetCancelCoupons.
            cancelCoupons.AddRange(success.Keys);
        }
    }
}
