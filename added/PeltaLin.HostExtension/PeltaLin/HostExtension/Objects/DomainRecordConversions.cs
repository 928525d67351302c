/*
 * Builds a new Domain order, order item or payment from each host record by copying the properties
 * the two types share, one initializer per type. The list forms map each element through the
 * single-record method. A null record gives null rather than an empty object, and a null sequence
 * gives a null list, so callers must still null-check the result. The conversions keep no state
 * and can run in any order. Id and Uid are copied, so a converted record names the same row as its
 * source.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The host's order records as the till's Domain records (for the till's own code that reads a host request's
    /// order as its own, e.g. the pending-order trace log): field by field with the names the two share (the
    /// host's order batch and attributes are records of the host's own kind and are not carried).
    /// </summary>
    public static class DomainRecordConversions
    {
        /// <summary>
        /// Maps a host held order to a new Domain PendingOrder; any Domain property not set in the
        /// initializer keeps whatever value the Domain type gives it on construction.
        /// </summary>
        public static PeltaLin.Domain.Objects.PendingOrder ToDomainRecord(this PendingOrder record)
        {
            // Null in, null out: a missing order converts to no order rather than to a blank one
            // with zero totals.
            if (record == null)
            {
                return null;
            }
            // The money fields, such as TotalAmount, UnpaidAmount and ReceivedAmount, are copied
            // as they stand, not recomputed, so a record whose totals disagree with its items
            // converts with the same disagreement.
            return new PeltaLin.Domain.Objects.PendingOrder
            {
                Id = record.Id,
                Uid = record.Uid,
                UserId = record.UserId,
                WipeZero = record.WipeZero,
                Discount = record.Discount,
                PromotionDiscount = record.PromotionDiscount,
                ManualDiscount = record.ManualDiscount,
                ServiceFee = record.ServiceFee,
                TotalProfit = record.TotalProfit,
                TotalAmount = record.TotalAmount,
                UnpaidAmount = record.UnpaidAmount,
                TaxAmount = record.TaxAmount,
                OriginalTotalAmount = record.OriginalTotalAmount,
                ReceivedAmount = record.ReceivedAmount,
                PeopleCount = record.PeopleCount,
                Remark = record.Remark,
                Guiders = record.Guiders,
                CustomerUid = record.CustomerUid,
                CashierUid = record.CashierUid,
                TableUid = record.TableUid,
                RegionUid = record.RegionUid,
                TableStatusUid = record.TableStatusUid,
                OrderTagUids = record.OrderTagUids,
                SourceType = record.SourceType,
                SourceUid = record.SourceUid,
                SourceNumber = record.SourceNumber,
                State = record.State,
                CreatedDateTime = record.CreatedDateTime,
                UpdatedDateTime = record.UpdatedDateTime,
                Deposit = record.Deposit,
                Quantity = record.Quantity,
                BusiCreateDateTime = record.BusiCreateDateTime,
            };
        }

        /// <summary>
        /// Maps one held-order item to a Domain item; PendingOrderUid and OrderBatchUid carry over,
        /// so the item still points at its order and batch by Uid even though the order object
        /// itself is converted separately.
        /// </summary>
        public static PeltaLin.Domain.Objects.PendingOrderItem ToDomainRecord(this PendingOrderItem record)
        {
            if (record == null)
            {
                return null;
            }
            // Prices, discounts, tax and the promotion combo group fields all copy one to one;
            // nothing here derives SubTotal or TotalProfit from price times quantity.
            return new PeltaLin.Domain.Objects.PendingOrderItem
            {
                Id = record.Id,
                Uid = record.Uid,
                UserId = record.UserId,
                PendingOrderUid = record.PendingOrderUid,
                ProductUid = record.ProductUid,
                IsNullCodeProduct = record.IsNullCodeProduct,
                BuyPrice = record.BuyPrice,
                SellPrice = record.SellPrice,
                SystemPrice = record.SystemPrice,
                CustomerPrice = record.CustomerPrice,
                CustomerDiscount = record.CustomerDiscount,
                ManualDiscount = record.ManualDiscount,
                PromotionDiscount = record.PromotionDiscount,
                PromotionalPrice = record.PromotionalPrice,
                ProductAttributeSubtotal = record.ProductAttributeSubtotal,
                DiscountedProductAttributeSubtotal = record.DiscountedProductAttributeSubtotal,
                Quantity = record.Quantity,
                SellPriceWithoutTax = record.SellPriceWithoutTax,
                TaxFee = record.TaxFee,
                PromotionComboGroupBatchNo = record.PromotionComboGroupBatchNo,
                PromotionComboGroupUid = record.PromotionComboGroupUid,
                PromotionComboGroupQuantity = record.PromotionComboGroupQuantity,
                PromotionComboGroupName = record.PromotionComboGroupName,
                PromotionComboGroupSystemPrice = record.PromotionComboGroupSystemPrice,
                PromotionComboGroupSellPrice = record.PromotionComboGroupSellPrice,
                PromotionComboGroupRuleUid = record.PromotionComboGroupRuleUid,
                ProductName = record.ProductName,
                Barcode = record.Barcode,
                ScanBarcode = record.ScanBarcode,
                TotalProfit = record.TotalProfit,
                SubTotal = record.SubTotal,
                GiveReason = record.GiveReason,
                OrderBatchUid = record.OrderBatchUid,
                Guiders = record.Guiders,
                DishesStatus = record.DishesStatus,
                CreatedDateTime = record.CreatedDateTime,
                UpdatedDateTime = record.UpdatedDateTime,
                DiscountDetails = record.DiscountDetails,
                Remark = record.Remark,
                HistoryQuantity = record.HistoryQuantity,
            };
        }

        /// <summary>
        /// Maps one payment to a Domain payment; it links to its order and table status only
        /// through PendingOrderUid and TableStatusUid.
        /// </summary>
        public static PeltaLin.Domain.Objects.PendingOrderPayment ToDomainRecord(this PendingOrderPayment record)
        {
            if (record == null)
            {
                return null;
            }
            return new PeltaLin.Domain.Objects.PendingOrderPayment
            {
                Id = record.Id,
                Uid = record.Uid,
                UserId = record.UserId,
                PendingOrderUid = record.PendingOrderUid,
                TableStatusUid = record.TableStatusUid,
                PayMethodCode = record.PayMethodCode,
                PayMethod = record.PayMethod,
                PayMethodCaption = record.PayMethodCaption,
                LocalOrderNo = record.LocalOrderNo,
                PaymentId = record.PaymentId,
                ExtenalOrderNo = record.ExtenalOrderNo,
                Code = record.Code,
                OtherDatas = record.OtherDatas,
                Amount = record.Amount,
                ChangeAmount = record.ChangeAmount,
                CreatedDateTime = record.CreatedDateTime,
            };
        }

        /// <summary>
        /// Converts each item in sequence order; for three items where the second is null, the
        /// result is a three-element list with null at index 1, not a two-element list.
        /// </summary>
        public static List<PeltaLin.Domain.Objects.PendingOrderItem> ToDomainRecords(this IEnumerable<PendingOrderItem> records)
        {
            // The records?. read makes a null sequence return null instead of throwing, and ToList
            // runs the conversion at once.
            return records?.Select(T => T.ToDomainRecord()).ToList();
        }

        /// <summary>
        /// The payment list form follows the same rules: order is kept, null entries are kept, and
        /// a null sequence gives null.
        /// </summary>
        public static List<PeltaLin.Domain.Objects.PendingOrderPayment> ToDomainRecords(this IEnumerable<PendingOrderPayment> records)
        {
            return records?.Select(T => T.ToDomainRecord()).ToList();
        }
    }
}
