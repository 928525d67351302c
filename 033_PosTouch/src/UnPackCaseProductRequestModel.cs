/*
 * Request body for unpacking a case product. It names the unpack record and the case item product,
 * with the minimum stock needed, a sync version, an operation type and a stock-below-zero option.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class UnPackCaseProductRequestModel : BaseApiModel
    {
        public UnPackCaseProductRequestModel() { }
        public UnPackCaseProductRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        public long unPackUid { get; set; }
        public long caseItemProductUid { get; set; }
        /// <summary>
        /// A decimal, so fractional quantities pass through unchanged.
        /// </summary>
        public decimal atLeastNeedCaseItemProductStock { get; set; }

        public string syncVersion { get; set; }
        public string operateType { get; set; }
        /// <summary>
        /// Carried as an int rather than a bool.
        /// </summary>
        public int ignoreStockBelowZeroOption { get; set; }
    }
}
