/*
 * Carries one gift package sale as a request. BuyGiftPackageRequestModel wraps a single
 * GiftPackageSellInfo, which holds the sale header and a list of GiftPackageSellInfoItem lines,
 * and each line has its own guiders list.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class BuyGiftPackageRequestModel : BaseApiModel
    {
        public GiftPackageSellInfo giftPackageSellInfo { get; set; }

    }

    [Serializable]
    public class GiftPackageSellInfo
    {

        public long uid { get; set; }

        public long customerUid { get; set; }

        public long cashierUid { get; set; }

        public int payMethodCode { get; set; }

        public decimal totalAmount { get; set; }

        public DateTime dateTime { get; set; }

        /// <summary>
        /// The class never creates this list, so it is null until assigned and callers must set it
        /// before adding lines.
        /// </summary>
        public List<GiftPackageSellInfoItem> items { get; set; }





        public int alreadyPaidWithCustomerAssets { get; set; }
    }

    [Serializable]
    public class GiftPackageSellInfoItem
    {
        public long giftPackageSellInfoUid { get; set; }

        public long giftPackageUserId { get; set; }

        public long giftPackageUid { get; set; }

        public decimal giftPackageSellQuantity { get; set; }

        public decimal giftPackageSellPrice { get; set; }

        public decimal totalAmount { get; set; }
        /// <summary>
        /// This is a separate list per line, so different lines of one sale can name different
        /// guiders.
        /// </summary>
        public List<SaleGuider> guiders { get; set; }

    }
}
