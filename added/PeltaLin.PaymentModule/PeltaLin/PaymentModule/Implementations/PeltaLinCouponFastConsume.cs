using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 卡券快速核销: the store's own coupons scanned at the cart (074 CouponProductInput, the
    /// custom-code coupon editor) and checked by a bill-pay payment (ObbeVanMaiDanPayment). The coupon
    /// service validates and uses the codes (PromotionCouponManager / ICouponServices, the store API);
    /// the products a coupon buys are those of its promotion rule in posDB; the coupons' income is
    /// booked as the pay coupons' payments (code couponIncomeCustomPaymethod, else -201 代金券).
    /// The payment module's start maps it for IPeltaLinCouponFastConsume (ModuleMain.MapServices).
    /// </summary>
    internal class PeltaLinCouponFastConsume : IPeltaLinCouponFastConsume
    {
        private const int DefaultCouponPayCode = -201;

        public bool ValidateCoupon(string code, Customer customer, out PromotionCoupon coupon, out string msg)
        {
            coupon = PosTouch.PromotionCouponManager.ValidateCoupon(SecurityContext.Account, code, out msg);
            return coupon != null;
        }

        public bool OnValidate(string keyword, Customer customer, out PeltaLinCouponInfo couponInfo, out string msg)
        {
            PromotionCoupon coupon;
            couponInfo = ValidateCoupon(keyword, customer, out coupon, out msg) ? new PeltaLinCouponInfo { PromotionCoupon = coupon } : null;
            return couponInfo != null;
        }

        /// <summary>A valid coupon with the products it buys (its promotion's scope).</summary>
        public bool OnValidate(string keyword, Customer customer, out PeltaLinCouponPlaceOrderInfo placeOrderInfo, out string msg)
        {
            placeOrderInfo = null;
            PeltaLinCouponInfo couponInfo;
            if (!OnValidate(keyword, customer, out couponInfo, out msg))
            {
                return false;
            }
            var scope = GetItemRange(customer, keyword, couponInfo.PromotionCoupon, out msg);
            if (scope == null)
            {
                return false;
            }
            placeOrderInfo = new PeltaLinCouponPlaceOrderInfo(couponInfo) { PromotionProductScope = scope };
            return true;
        }

        /// <summary>
        /// The scope of the coupon's promotion rule (promotionRule.promotionCouponUid): a combo rule buys
        /// its combo group; a product discount names its products (promotionProductDiscount) and its
        /// product selection (promotionProductSelectionRule / Item: includeType 1 = included); a rule that
        /// names nothing covers every product. Null, with the reason, when the till holds no rule of it.
        /// </summary>
        public PromotionProductScope GetItemRange(Customer customer, string couponCode, PromotionCoupon coupon, out string msg)
        {
            msg = string.Empty;
            var rule = ObjectsContainer.GetObject<IPromotionRuleRepository>().GetPromotionRuleByPromotionCouponUIds(new List<long> { coupon.Uid }).FirstOrDefault();
            if (rule == null)
            {
                msg = "未能查询到券关联的活动，请同步数据后重试！".Localize();
                return null;
            }
            var scope = new PromotionProductScope { Promotion = rule };
            if (rule.Type == "PromotionCombo")
            {
                var comboRepository = ObjectsContainer.GetObject<IPromotionComboRepository>();
                var combo = comboRepository.GetPromotionCombo(rule.UId);
                scope.Promotion = combo == null ? null : comboRepository.GetPromotionComboGroup(combo.PromotionComboGroupUId);
                if (scope.Promotion == null)
                {
                    msg = "未能查询到券关联的套餐！".Localize();
                    return null;
                }
                return scope;
            }
            const string sql = "SELECT d.productUId, s.isIncludeAll, i.includeType, i.entityType, i.entityKey FROM promotionProductDiscount d "
                + "LEFT JOIN promotionProductSelectionRule s ON s.uid = d.promotionProductSelectionRuleUid "
                + "LEFT JOIN promotionProductSelectionRuleItem i ON i.productSelectionRuleUid = s.uid WHERE d.promotionRuleUId = @ruleUid";
            DataTable rows;
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                rows = conn.GetDataTable(sql, new SQLiteParameter("@ruleUid", rule.UId));
            }
            foreach (DataRow row in rows.Rows)
            {
                Include(scope.IncludeProductUids, row.GetValue<long>("productUId", 0L));
                scope.IncludeAll |= row.GetValue<int>("isIncludeAll", 0) == 1;
                if (row.GetValue<int>("includeType", 0) != 1)
                {
                    continue;
                }
                long key = row.GetValue<long>("entityKey", 0L);
                switch (row.GetValue<string>("entityType", null))
                {
                    case "product": Include(scope.IncludeProductUids, key); break;
                    case "category": Include(scope.IncludeCategoryUids, key); break;
                    case "productTag": Include(scope.IncludeTagUids, key); break;
                    case "productBrand": Include(scope.IncludeBrandUids, key); break;
                }
            }
            scope.IncludeAll |= !scope.IncludeProductUids.Any() && !scope.IncludeCategoryUids.Any() && !scope.IncludeTagUids.Any() && !scope.IncludeBrandUids.Any();
            return scope;
        }

        private static void Include(List<long> uids, long uid)
        {
            if (uid > 0 && !uids.Contains(uid))
            {
                uids.Add(uid);
            }
        }

        /// <summary>Uses each coupon with the coupon service under the batch (the ticket uid it sends); stops at the first refusal.</summary>
        public bool UseCoupon(long consumeBatchUid, IEnumerable<PromotionCoupon> coupons, out string msg)
        {
            msg = string.Empty;
            var services = ObjectsContainer.GetObject<ICouponServices>();
            foreach (var coupon in coupons)
            {
                if (!services.UseCoupon(Customer.Current?.UId, consumeBatchUid, coupon, out msg))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The payments of the coupons the order consumes that no earlier batch booked (UsedInfo unset):
        /// each coupon's income (CouponIncomeValue) under its income payment, grouped by code, as the
        /// bill-pay payment books its coupons; no more than the order still owes. unpaidAmount is what
        /// the order owes after them.
        /// </summary>
        public IEnumerable<TicketPayment> GetPayments(PaymentEntrance paymentEntrance, PaymentCaculateContext context, out decimal unpaidAmount)
        {
            string msg;
            context.InitOrderInfo(out msg);
            unpaidAmount = context.PayableAmount;
            var ticketPayments = new List<TicketPayment>();
            var coupons = (context.UsedCoupons ?? Enumerable.Empty<CouponCost>()).Select(o => o.PromotionCoupon)
                .Where(o => o != null && o.UsedInfo == null && (o.CouponIncomeValue ?? 0M) > 0).ToList();
            if (coupons.Count == 0)
            {
                return ticketPayments;
            }
            var paymentMethods = new PaymentServices().GetPayments(paymentEntrance);
            foreach (var group in coupons.GroupBy(o => { int code; return int.TryParse(o.CouponIncomeCustomPaymethod?.Trim(), out code) ? code : DefaultCouponPayCode; }))
            {
                decimal amount = Math.Min(group.Sum(o => o.CouponIncomeValue.Value), unpaidAmount);
                if (amount <= 0)
                {
                    break;
                }
                var payment = paymentMethods.FirstOrDefault(o => o.GetPaymentCode() == group.Key) as RecordPayment
                    ?? new RecordPayment(DefaultCouponPayCode, "代金券".Localize("PeltaLin.PaymentModule"), "代金券") { PayMethodType = PayMethodType.Voucher };
                payment.InitTicketPaymentId();
                payment.CurrentContext = context;
                payment.PayAmount = amount;
                ticketPayments.AddRange(payment.BuildTicketPayments());
                unpaidAmount -= amount;
            }
            return ticketPayments;
        }
    }
}
