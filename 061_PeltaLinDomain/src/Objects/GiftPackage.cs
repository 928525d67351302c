/*
 * Plain data types for gift packages. They cover the package itself with price, shop visibility
 * flags and an optional date window, its item lines that point back through GiftPackageUid, and a
 * sale record for one purchase. None of them has logic.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]

    public class GiftPackage
    {
        public long Uid { get; set; }

        public long UserId { get; set; }

        public string Name { get; set; }

        public decimal SellPrice { get; set; }

        public int ShowInEshop { get; set; }

        public int ShowInRshop { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Both bounds are nullable, so either side of the window can be absent.
        /// </summary>
        public DateTime? startDatetime { get; set; }

        public DateTime? endDatetime { get; set; }
    }


    [Serializable]
    public class GiftPackageItem
    {
        public long Id { get; set; }

        public long GiftPackageUid { get; set; }

        public long UserId { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public int GiftType { get; set; }

        public long GiftUserId { get; set; }

        public long GiftUid { get; set; }

        /// <summary>
        /// This is a decimal, so fractional quantities can be stored.
        /// </summary>
        public decimal Quantity { get; set; }
    }

    [Serializable]
    public class GiftPackageSale
    { 
        public long Uid { get; set; }

        public long UserId { get; set; }

        public long CustomerUid { get; set; }

        public long GiftPackageUid { get; set; }

        public long CashierUId { get; set; }

        public DateTime BuyDate { get; set; }

        public string PayMethod { get; set; }

        public int PayMethodCode { get; set; }

        /// <summary>
        /// PayAmount and BuyPrice are separate decimals, and the class does not derive one from the
        /// other.
        /// </summary>
        public decimal PayAmount { get; set; }

        public long BuyBatchUid { get; set; }

        public decimal BuyPrice { get; set; }

        public int reversed { get; set; }
    }
}
