/*
 * A flat record of one deposited drink item, combining order, customer and product data with
 * deposit quantities and the deposit and expiry dates.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class BeverageDepositOrderItemForBack
    {
        public string areaNumber { get; set; }
        public string barcode { get; set; }
        public long beveragedepositorderUid { get; set; }
        public string customerName { get; set; }
        public string customerNumber { get; set; }
        public long customerUid { get; set; }
        public DateTime depositDateTime { get; set; }
        /// <summary>
        /// depositQuantity is the amount stored and remainQuantity the amount left; both are
        /// decimal, so partial quantities are allowed.
        /// </summary>
        public decimal depositQuantity { get; set; }
        public DateTime expiredDateTime { get; set; }
        public long id { get; set; }
        public int operateType { get; set; }
        public string orderNo { get; set; }
        public string productName { get; set; }
        public long productUid { get; set; }
        public decimal remainQuantity { get; set; }
        public string remark { get; set; }
        public decimal residualRate { get; set; }
        public long userId { get; set; }
    }
}
