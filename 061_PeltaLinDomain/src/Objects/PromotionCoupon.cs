/*
 * Holds one promotion coupon's settings, validity bounds, usage limits and third-party
 * verification data, and turns it into a pending-order coupon cost record. Create builds an
 * instance from a DataRow, filling the database-backed members and leaving third-party and
 * verification members at their defaults. Clone copies each property declared here into a new
 * instance and shares reference-typed members with the source. BuildPendingOrderCouponCost
 * snapshots the coupon as JSON into a PendingOrderCouponCost. It takes cashier, batch and amounts
 * from UsedInfo when that is set, and otherwise uses the current cashier and zeros.
 */
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public partial class PromotionCoupon
    {
        /// <summary>
        /// Backing fields for the explicit properties below; Create writes most of them directly,
        /// which has the same effect as going through the pass-through setters.
        /// </summary>
        private long uid;
        private int enable;
        private DateTime? startDate;
        private DateTime? endDate;
        private TimeSpan? avaliableBeginTime;
        private TimeSpan? avaliableEndTime;
        /// <summary>
        /// Non-nullable counts and amounts read as 0 when never set, while the nullable fields from
        /// clientSalable on can stay null, so an unset limit is distinguishable from a zero one.
        /// </summary>
        private int avaliableQuantity;
        private int printingRequireCustomer;
        private int printingRequireAmount;
        private decimal requiredAmount;
        private int codeLength;
        private int? clientSalable;
        private decimal? sellingPrice;
        private int? usageLimitAmountType;
        private decimal? usageLimitAmount;
        private int? countAmountInUse;
        private decimal? couponIncomeValue;
        private string couponIncomeCustomPaymethod;

        /// <summary>
        /// 优惠券级别的内部唯一码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 有效期仅日期
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        /// Start as empty strings for instances made with new, but Create assigns them with a
        /// default(string) argument, so a coupon read from a row can end up holding null here.
        /// </summary>
        private string name = string.Empty;
        private string description = string.Empty;
        private string couponTemplate = string.Empty;

        /// <summary>
        /// Leaves every field at its initializer or default; Clone and Create both start from this
        /// and then assign members one by one.
        /// </summary>
        public PromotionCoupon()
        {
        }

        /// <summary>
        /// Clone copies this unchanged, so a clone keeps its source's Uid;
        /// BuildPendingOrderCouponCost does not reuse it and gives the cost record a fresh Uid.
        /// </summary>
        public long Uid
        {
            get
            {
                return uid;
            }
            set
            {
                uid = value;
            }
        }


        /// <summary>
        /// Stored as an int rather than a bool; Create passes 0 as its fallback.
        /// </summary>
        public int Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Kept as a nullable DateTime, like EndDate, so null can stand for no bound instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return startDate;
            }
            set
            {
                startDate = value;
            }
        }
        public DateTime? EndDate
        {
            get
            {
                return endDate;
            }
            set
            {
                endDate = value;
            }
        }
        /// <summary>
        /// Nullable TimeSpan bounds that Create reads through GetNullableValue&lt;TimeSpan&gt;,
        /// separate from the DateTime bounds in StartDate and EndDate.
        /// </summary>
        public TimeSpan? AvaliableBeginTime
        {
            get
            {
                return avaliableBeginTime;
            }
            set
            {
                avaliableBeginTime = value;
            }
        }
        public TimeSpan? AvaliableEndTime
        {
            get
            {
                return avaliableEndTime;
            }
            set
            {
                avaliableEndTime = value;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        public int AvaliableQuantity
        {
            get
            {
                return avaliableQuantity;
            }
            set
            {
                avaliableQuantity = value;
            }
        }
        public int PrintingRequireCustomer
        {
            get
            {
                return printingRequireCustomer;
            }
            set
            {
                printingRequireCustomer = value;
            }
        }
        public int PrintingRequireAmount
        {
            get
            {
                return printingRequireAmount;
            }
            set
            {
                printingRequireAmount = value;
            }
        }
        /// <summary>
        /// RequiredAmount is a plain decimal and reads 0 when unset, unlike SellingPrice below,
        /// which can be null.
        /// </summary>
        public decimal RequiredAmount
        {
            get
            {
                return requiredAmount;
            }
            set
            {
                requiredAmount = value;
            }
        }
        public int CodeLength
        {
            get
            {
                return codeLength;
            }
            set
            {
                codeLength = value;
            }
        }
        /// <summary>
        /// May hold null after Create even though its backing field starts as an empty string.
        /// </summary>
        public string CouponTemplate
        {
            get
            {
                return couponTemplate;
            }
            set
            {
                couponTemplate = value;
            }
        }
        public int? ClientSalable
        {
            get
            {
                return clientSalable;
            }
            set
            {
                clientSalable = value;
            }
        }
        public decimal? SellingPrice
        {
            get
            {
                return sellingPrice;
            }
            set
            {
                sellingPrice = value;
            }
        }
        /// <summary>
        /// Nullable pair; Clone copies both and Create reads both with GetNullableValue.
        /// </summary>
        public int? UsageLimitAmountType
        {
            get
            {
                return usageLimitAmountType;
            }
            set
            {
                usageLimitAmountType = value;
            }
        }
        public decimal? UsageLimitAmount
        {
            get
            {
                return usageLimitAmount;
            }
            set
            {
                usageLimitAmount = value;
            }
        }
        public int? CountAmountInUse
        {
            get
            {
                return countAmountInUse;
            }
            set
            {
                countAmountInUse = value;
            }
        }
        public decimal? CouponIncomeValue
        {
            get
            {
                return couponIncomeValue;
            }
            set
            {
                couponIncomeValue = value;
            }
        }
        /// <summary>
        /// No initializer on its field, so it is null unless a caller or Create sets it.
        /// </summary>
        public string CouponIncomeCustomPaymethod
        {
            get
            {
                return couponIncomeCustomPaymethod;
            }
            set
            {
                couponIncomeCustomPaymethod = value;
            }
        }


        /// <summary>
        /// 是否启用自定义二维码
        /// </summary>
        public int enableCustomCode { get; set; }

        /// <summary>
        /// 自定义二维码信息(实际上展示出来的码)。
        /// 未启用或者值为空时， 使用Code做为二维码内容
        /// </summary>
        public string customCode { get; set; }

        /// <summary>
        /// 优惠券实际内容(可能未自定义的code,没有额外的特色，所以也没有启用的必要了)
        /// </summary>
        public string ActualCode { get; set; }

        /// <summary>
        /// 自定义券码对应分类的uid
        /// </summary>
        public long CustomCodeCategoryUid { get; set; }

        /// <summary>
        /// 第三方优惠券类别: 0 非第三方优惠券, 1 抖音 2支付宝 3 美团
        /// 已经不再使用, 为兼容老版本app并且在自有码情况下继续使用 1抖音平台  2美团平台 3是实体店
        /// </summary>
        [Obsolete]
        public int ThirdPartCouponType { get; set; }

        /// <summary>
        /// 第三方优惠券类型：0非第三方，6001抖音平台、6002美团平台、6003支付宝：支付宝实时到账、6011 三方自有码、
        ///                   6021 实体店标识、6031 POSPal自有码、6041 第三方兑换码、6051礼品卡、6061 虚拟现金卡 6071套餐卡
        /// </summary>
        public int ThirdPartCouponSourceType { get; set; }

        /// <summary>
        /// 商家实际支付：current third party sell price
        /// </summary>
        public decimal? ThirdPartCouponPayAmount { get; set; }

        /// <summary>
        /// 平台指导价：
        /// </summary>
        public decimal? ThirdPartCouponPlatformAmount { get; set; }

        /// <summary>
        /// 是否支持批量验券金额验券
        /// </summary>
        public bool SupportBatchVerification { get; set; }

        /// <summary>
        /// 验第三方切换券时保存的原始券码
        /// </summary>
        public string ThirdPartCouponCode { get; set; }

        /// <summary>
        /// 限制用户使用次数：0不限，1每天，2每周，3每月，4每年，5第三方
        /// 6SDK限制每次只能使用一张优惠券
        /// </summary>
        public int? usageLimitType { get; set; }

        /// <summary>
        /// 优惠券在一定周期内最大使用次数
        /// </summary>
        public int usageLimitTimes { get; set; }

        /// <summary>
        /// 客户在固定周期内已经用掉的券码数
        /// </summary>
        public int customerAlreadyUsedCodeCount { get; set; }

        /// <summary>
        /// 验第三方切换券时保存的优惠金额, 用于检验高倍优惠券
        /// </summary>
        public decimal DiscountMoney { get; set; }

        /// <summary>
        /// 验第三方切换券时保存的内部码, 用于检验抖音验券
        /// </summary>
        public string promotionCouponCode { get; set; }

        /// <summary>
        /// 优惠券码详细信息
        /// </summary>
        public SimpleCodeInfo simpleCodeInfo { get; set; }



        /// <summary>
        /// Counts as third-party only when ThirdPartCouponSourceType is within 6001 to 6500
        /// inclusive: 6001 and 6500 give true, while 0, 6000 and 6501 give false. Nothing else is
        /// read, so enableCustomCode, the obsolete ThirdPartCouponType and simpleCodeInfo do not
        /// affect the result.
        /// </summary>
        internal bool IsThridCoupon()
        {
            var sourceType = ThirdPartCouponSourceType;
            if (sourceType < 6001 || sourceType > 6500)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 记录了使用历史的情况下才不为null
        /// </summary>
        public PeltaLinCouponUsedInfo UsedInfo { get; internal set; }

        /// <summary>
        /// 生成与这个优惠券相关的订单坏账记录
        /// </summary>
        /// <param name="pendingOrderUid"></param>
        /// <param name="tableUid">待处理订单的桌台</param>
        /// <returns></returns>
        public PendingOrderCouponCost BuildPendingOrderCouponCost(long pendingOrderUid, long tableUid, int? SourceType)
        {
            //enableCustomCode 不需要在用这个字段判断，只是记录是否启用了自己的码

            var ret = new PendingOrderCouponCost()
            {
                CashierUid = UsedInfo?.CashierUid ?? Cashier.Current.UId,
                ConsumeBatchId = UsedInfo?.ConsumeBatchId ?? 0,
                ConsumeDate = UsedInfo?.ConsumeDate,
                UnpaidAmount = UsedInfo?.UnpaidAmount ?? 0,
                PaidAmount = UsedInfo?.PaidAmount ?? 0,
                PendingOrderUid = pendingOrderUid,
                PromotionCouponStr = PeltaLin.Infrastructure.Data.JsonHelper.ToJson(this),
                TableUid = tableUid,
                Uid = UIdGenerator.CreateNew(),
                UserId = SecurityContext.Account.UserIdInt,
                SourceType= SourceType
            };
            // When UsedInfo is null, CashierUid comes from the current cashier, ConsumeBatchId and
            // both amounts are 0, and ConsumeDate is null. PromotionCouponStr is this coupon
            // serialized to JSON at call time, so later changes to the coupon do not reach the
            // record. Each call draws a new Uid from UIdGenerator, so two calls for the same order
            // give two distinct records.
            return ret;
        }

        /// <summary>
        /// 复制实例
        /// </summary>
        public PromotionCoupon Clone()
        {
            // Copies each property declared in this class, including ones Create never fills. The
            // reference members simpleCodeInfo and UsedInfo are shared, not copied, so changing a
            // field inside them through the clone also changes the source. A property added to the
            // class has to be added here too, or clones come back without it.
            var ret = new PromotionCoupon()
            {
                ActualCode = this.ActualCode,
                AvaliableBeginTime = this.AvaliableBeginTime,
                AvaliableEndTime = this.AvaliableEndTime,
                AvaliableQuantity = this.AvaliableQuantity,
                ClientSalable = this.ClientSalable,
                Code = this.Code,
                CodeLength = this.CodeLength,
                CountAmountInUse = this.CountAmountInUse,
                CouponIncomeCustomPaymethod = this.CouponIncomeCustomPaymethod,
                CouponIncomeValue = this.CouponIncomeValue,
                CouponTemplate = this.CouponTemplate,
                CustomCodeCategoryUid = this.CustomCodeCategoryUid,
                customCode = this.customCode,
                customerAlreadyUsedCodeCount = this.customerAlreadyUsedCodeCount,
                Description = this.Description,
                DiscountMoney = this.DiscountMoney,
                Enable = this.Enable,
                enableCustomCode = this.enableCustomCode,
                EndDate = this.EndDate,
                ExpireDate = this.ExpireDate,
                Name = this.Name,
                PrintingRequireAmount = this.PrintingRequireAmount,
                PrintingRequireCustomer = this.PrintingRequireCustomer,
                promotionCouponCode = this.promotionCouponCode,
                RequiredAmount = this.RequiredAmount,
                SellingPrice = this.SellingPrice,
                simpleCodeInfo = this.simpleCodeInfo,
                StartDate = this.StartDate,
                ThirdPartCouponCode = this.ThirdPartCouponCode,
                SupportBatchVerification = this.SupportBatchVerification,
                ThirdPartCouponPayAmount = this.ThirdPartCouponPayAmount,
                ThirdPartCouponPlatformAmount = this.ThirdPartCouponPlatformAmount,
                ThirdPartCouponSourceType = this.ThirdPartCouponSourceType,
                Uid = this.Uid,
                UsageLimitAmount = this.UsageLimitAmount,
                UsageLimitAmountType = this.UsageLimitAmountType,
                usageLimitTimes = this.usageLimitTimes,
                usageLimitType = this.usageLimitType,
                UsedInfo = this.UsedInfo,
                ThirdPartCouponType = this.ThirdPartCouponType,
            };
            return ret;
        }


        /// <summary>
        /// 将数据行转换为对象
        /// </summary>
        /// <param name="row">原始数据行</param>
        /// <returns>转换完成的对象</returns>
        internal static PromotionCoupon Create(DataRow row)
        {
            // Fills only row-backed members. The ThirdPartCoupon properties,
            // SupportBatchVerification, DiscountMoney, simpleCodeInfo and UsedInfo keep their
            // defaults, so with ThirdPartCouponSourceType at 0 a freshly loaded coupon answers
            // false from IsThridCoupon.
            var ret = new PromotionCoupon();
            ret.enable = row.GetValue("enable", 0);
            // ActualCode is set to null explicitly and is not read from the row.
            ret.ActualCode = null;
            // Time bounds go through GetNullableValue and land in nullable fields, whereas counts
            // such as avaliableQuantity use GetValue with a default(Int32) argument and land in
            // non-nullable fields.
            ret.avaliableBeginTime = row.GetNullableValue<TimeSpan>("avaliableBeginTime");
            ret.avaliableEndTime = row.GetNullableValue<TimeSpan>("avaliableEndTime");
            // The 0L argument makes the fallback a long to match Uid; customCodeCategoryUid is
            // read with 0L the same way.
            ret.Uid = row.GetValue("uid", 0L);
            ret.avaliableQuantity = row.GetValue("avaliableQuantity", default(Int32));
            ret.clientSalable = row.GetNullableValue<Int32>("clientSalable");
            ret.usageLimitType = row.GetNullableValue<Int32>("usageLimitType");
            ret.codeLength = row.GetValue("codeLength", default(Int32));
            ret.countAmountInUse = row.GetNullableValue<Int32>("countAmountInUse");
            ret.couponIncomeCustomPaymethod = row.GetValue("couponIncomeCustomPaymethod", default(string));
            ret.couponIncomeValue = row.GetNullableValue<decimal>("couponIncomeValue");
            // String columns pass default(string), which is null, so couponTemplate, description
            // and name can lose their empty-string initial values here.
            ret.couponTemplate = row.GetValue("couponTemplate", default(string));
            ret.customCode = row.GetValue("customCode", default(string));
            ret.customerAlreadyUsedCodeCount = row.GetValue("customerAlreadyUsedCodeCount", default(Int32));
            ret.description = row.GetValue("description", default(string));
            ret.endDate = row.GetNullableValue<DateTime>("endDate");
            ret.enableCustomCode = row.GetValue("enableCustomCode", default(Int32));
            ret.ExpireDate = row.GetNullableValue<DateTime>("ExpireDate");
            ret.name = row.GetValue("name", default(string));
            ret.printingRequireAmount = row.GetValue("printingRequireAmount", default(Int32));
            ret.printingRequireCustomer = row.GetValue("printingRequireCustomer", default(Int32));
            ret.promotionCouponCode = row.GetValue("promotionCouponCode", default(string));
            ret.requiredAmount = row.GetValue("requiredAmount", default(decimal));
            ret.sellingPrice = row.GetNullableValue<decimal>("sellingPrice");
            ret.Code = row.GetValue("code", default(string));
            ret.CustomCodeCategoryUid = row.GetValue("customCodeCategoryUid", 0L);
            ret.startDate = row.GetNullableValue<DateTime>("startDate");
            ret.usageLimitAmount = row.GetNullableValue<decimal>("usageLimitAmount");
            ret.usageLimitAmountType = row.GetNullableValue<Int32>("usageLimitAmountType");
            ret.usageLimitTimes = row.GetValue("usageLimitTimes", default(Int32));
            return ret;
        }

    }
}
