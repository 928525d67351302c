/*
 * Models a customer's purchased pass product and the requests and logs around it.
 * CustomerPassProduct holds the purchase header, its CustomerPassProductItem lines and its
 * CustomerPassProductPayment entries. RefundCustomerPassProductRequestModel carries refund lines,
 * and each line names a customerPassProductUid with times, amount and pay method code.
 * CustomerPassProductLog is a flat record of counts and ids. Every type here is plain data with no
 * logic.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerPassProduct
    {
        /// <summary>
        /// These private fields back the PascalCase properties below. Each property reads and
        /// writes its field directly, so the field and the property always hold the same value.
        /// </summary>
        private long uid;
        private long userId;
        private long chargeUserId;

        private long customerUid;
        private long passProductUid;
        private long cashierUId;
        private DateTime buyDate;
        private int availableTimes;
        private string payMethod;
        private int payMethodCode;
        private int? buyAvailableTimes;

        public long Uid
        {
            get { return uid; }
            set { uid = value; }
        }
        public long UserId
        {
            get { return userId; }
            set { userId = value; }
        }
        public long ChargeUserId
        {
            get { return chargeUserId; }
            set { chargeUserId = value; }
        }
        public long CustomerUid
        {
            get { return customerUid; }
            set { customerUid = value; }
        }
        public long PassProductUid
        {
            get { return passProductUid; }
            set { passProductUid = value; }
        }
        public long CashierUId
        {
            get { return cashierUId; }
            set { cashierUId = value; }
        }
        public DateTime BuyDate
        {
            get { return buyDate; }
            set { buyDate = value; }
        }
        /// <summary>
        /// These are nullable, unlike BuyDate. A non-nullable DateTime left unset reads as
        /// DateTime.MinValue, while these stay null.
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        public DateTime? ValidStartTime { get; set; }

        public int AvailableTimes
        {
            get { return availableTimes; }
            set { availableTimes = value; }
        }
        public string PayMethod
        {
            get { return payMethod; }
            set { payMethod = value; }
        }
        public int PayMethodCode
        {
            get { return payMethodCode; }
            set { payMethodCode = value; }
        }

        public decimal? BuyPrice { get; set; }

        public decimal? passProductOrignPrice { get; set; }
        /// <summary>
        /// This holds a whole PassProduct object next to the PassProductUid number. Nothing in the
        /// class keeps the two in step, so code that sets one must set the other.
        /// </summary>
        public PassProduct BelongPassProduct { get; set; }

        public int? UseTimes { get; set; }
        /// <summary>
        /// This wraps a nullable backing field, so null stays distinct from 0 here, unlike the int
        /// AvailableTimes.
        /// </summary>
        public int? BuyAvailableTimes
        {
            get { return buyAvailableTimes; }
            set { buyAvailableTimes = value; }
        }

        /// <summary>
        /// The class never creates these lists, so they are null unless assigned.
        /// </summary>
        public List<CustomerPassProductItem> customerPassProductItems { get; set; }

        public int giftTimes { get; set; }

        public List<CustomerPassProductPayment> payments { get; set; }
    }
    /// <summary>
    /// This type has no [Serializable] attribute, unlike most types around it, so formatters that
    /// require that attribute reject it. RefundCustomerPassProductItem and CustomerPassProductLog
    /// are the same.
    /// </summary>
    public class RefundCustomerPassProductRequestModel : BaseApiModel
    {
        public long customerUid { get; set; }
        public DateTime refundDate { get; set; }
        public long refundCashierUid { get; set; }
        public List<RefundCustomerPassProductItem> refundItems { get; set; }
    }
    public class RefundCustomerPassProductItem
    {
        /// <summary>
        /// Each refund line carries its own amount and pay method code, so one request can return
        /// money by a different method on each line.
        /// </summary>
        public long refundUid { get; set; }
        public long customerPassProductUid { get; set; }
        public int refundTimes { get; set; }
        public decimal refundAmount { get; set; }
        public int refundPayMethodCode { get; set; }
    }

    [Serializable]
    public class CustomerPassProductItem
    {
        public int availableTimes { get; set; }

        public int buyAvailableTimes { get; set; }

        public DateTime createdDatetime { get; set; }

        public long customerPassProductUid { get; set; }

        public long id { get; set; }

        public long passProductUid { get; set; }

        public long productUid { get; set; }

        public long uid { get; set; }

        public DateTime updatedDatetime { get; set; }

        public long userId { get; set; }

        public string productName { get; set; }

        /// <summary>
        /// This is nullable, unlike the int counts above, so a missing option quantity stays null.
        /// </summary>
        public int? optionQuantity { get; set; }
    }

    [Serializable]
    public class CustomerPassProductPayment
    {
        public decimal amount { get; set; }

        public int payMethodCode { get; set; }

        /// <summary>
        /// Payment references here are strings, except paymentId, which is a long. The upgrade
        /// types in PayUpGradeCategory hold paymentId as a string, so values moving between them
        /// need a conversion.
        /// </summary>
        public string localPayHistory { get; set; }

        public string localOrderNo { get; set; }

        public long paymentId { get; set; }

        public string externalOrderNo { get; set; }
    }
    public class CustomerPassProductLog
    {
        public int availableTimes { get; set; }
        public int cppId { get; set; }
        public long cppUid { get; set; }
        public long customerUid { get; set; }
        public bool enable { get; set; }
        public int giftTimes { get; set; }
        public int id { get; set; }
        public int passProductId { get; set; }
        public string passProductName { get; set; }
        public long passProductUid { get; set; }
        public long rechargeUid { get; set; }
        public int rechargeUserId { get; set; }
    }
}
