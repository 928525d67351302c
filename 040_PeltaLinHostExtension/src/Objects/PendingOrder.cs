/*
 * Represents a pending order's header: money totals and discounts, guest and staff data, table and
 * region links, source and state, a deposit, and timestamps. The static Create builds one from a
 * DataRow, reading each property from its column through the GetValue and GetJsonValue extensions.
 * PendingOrderExtend, AddPendingOrderRequestModel, DeletePendingOrderRequestModel,
 * ConfirmPendingOrderRequestModel and ZhuanCaiRequestModel embed this type. PendingOrderItem and
 * PendingOrderPayment each carry their own PendingOrderUid, and the request models hold them in
 * sequences beside the order.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public partial class PendingOrder
    {
        public Int64 Id { get; set; }
        public Int64 Uid { get; set; }

        /// <summary>
        /// UserId is an int, read with GetValue&lt;Int32&gt;, while the other ids and uids here are
        /// Int64.
        /// </summary>
        public int UserId { get; set; }
        public Decimal WipeZero { get; set; }
        public Decimal Discount { get; set; }
        public Decimal PromotionDiscount { get; set; }
        public Decimal ManualDiscount { get; set; }
        public Decimal ServiceFee { get; set; }
        public Decimal TotalProfit { get; set; }
        public Decimal TotalAmount { get; set; }
        public Decimal UnpaidAmount { get; set; }
        public Decimal TaxAmount { get; set; }
        public Decimal OriginalTotalAmount { get; set; }
        public Decimal ReceivedAmount { get; set; }
        public int PeopleCount { get; set; }
        public string Remark { get; set; }
        public string Guiders { get; set; }

        public Int64 CustomerUid { get; set; }
        public Int64 CashierUid { get; set; }
        public Int64 TableUid { get; set; }
        public Int64 RegionUid { get; set; }
        public Int64 TableStatusUid { get; set; }
        /// <summary>
        /// This is the only list on the order, so Create reads it with GetJsonValue from the
        /// orderTagUids column rather than with GetValue.
        /// </summary>
        public IEnumerable<Int64> OrderTagUids { get; set; }

        public PendingOrderSourceType SourceType { get; set; }
        public Int64 SourceUid { get; set; }
        public string SourceNumber { get; set; }

        public PendingOrderState State { get; set; }

        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// Deposit is the only nullable amount, and Create reads it as Decimal? from the deposit
        /// column.
        /// </summary>
        public Decimal? Deposit { get; set; }

        public Decimal Quantity { get; set; }

        /// <summary>
        /// Create sets every property, each from a column named like the property with a lower-case
        /// first letter; for example, TableStatusUid comes from tableStatusUid. A renamed column
        /// needs its matching string changed here, because nothing else links the two.
        /// </summary>
        public static PendingOrder Create(DataRow row)
        {
            return new PendingOrder {
                Id = row.GetValue<Int64>("id"),
                CashierUid = row.GetValue<Int64>("cashierUid"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                CustomerUid = row.GetValue<Int64>("customerUid"),
                Discount = row.GetValue<Decimal>("discount"),
                Guiders = row.GetValue<string>("guiders"),
                ManualDiscount = row.GetValue<Decimal>("manualDiscount"),
                OrderTagUids = row.GetJsonValue<IEnumerable<Int64>>("orderTagUids"),
                OriginalTotalAmount = row.GetValue<Decimal>("originalTotalAmount"),
                PeopleCount = row.GetValue<Int32>("peopleCount"),
                PromotionDiscount = row.GetValue<Decimal>("promotionDiscount"),
                ReceivedAmount = row.GetValue<Decimal>("receivedAmount"),
                RegionUid = row.GetValue<Int64>("regionUid"),
                Remark = row.GetValue<string>("remark"),
                ServiceFee = row.GetValue<Decimal>("serviceFee"),
                SourceUid = row.GetValue<Int64>("sourceUid"),
                SourceType = row.GetValue<PendingOrderSourceType>("sourceType"),
                SourceNumber = row.GetValue<string>("sourceNumber"),
                State = row.GetValue<PendingOrderState>("state"),
                TableUid = row.GetValue<Int64>("tableUid"),
                TaxAmount = row.GetValue<Decimal>("taxAmount"),
                TotalAmount = row.GetValue<Decimal>("totalAmount"),
                TotalProfit = row.GetValue<Decimal>("totalProfit"),
                Uid = row.GetValue<Int64>("uid"),
                UnpaidAmount = row.GetValue<Decimal>("unpaidAmount"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                UserId = row.GetValue<Int32>("userId"),
                WipeZero = row.GetValue<Decimal>("wipeZero"),
                TableStatusUid = row.GetValue<Int64>("tableStatusUid"),
                Quantity = row.GetValue<Decimal>("quantity"),
                Deposit = row.GetValue<Decimal?>("deposit")
            };
        }
    }
}
