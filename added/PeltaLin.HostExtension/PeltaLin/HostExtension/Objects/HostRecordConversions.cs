/*
 * Builds new host orders and order items from the till's Domain records by copying the same
 * properties DomainRecordConversions copies, one object initializer per type. Because the two
 * field lists match, a record taken to Domain and back keeps every field named here. Host
 * properties outside the list keep their construction-time values. Null records give null and a
 * null item sequence gives a null list; nothing is cached or shared between calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The till's Domain order records as the host's records (the reverse of DomainRecordConversions), for the
    /// till's code that puts the orders it read from its own database into a host request (e.g. the linked-table
    /// cancel check's AddPendingOrderRequestModel): field by field with the names the two share.
    /// </summary>
    public static class HostRecordConversions
    {
        /// <summary>
        /// Maps one Domain order to a host PendingOrder; State, SourceType and the table and region
        /// Uids are copied as they stand, so the host receives the values the till read.
        /// </summary>
        public static PendingOrder ToHostRecord(this PeltaLin.Domain.Objects.PendingOrder record)
        {
            // Returns null for a null order, so a caller building a request from a lookup that
            // found nothing gets null, not an empty order.
            if (record == null)
            {
                return null;
            }
            // Deposit, WipeZero and the discount totals copy unchanged; no amount here is rebuilt
            // from the items.
            return new PendingOrder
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
        /// Maps one Domain item to a host item; the item keeps its PendingOrderUid, so it still
        /// refers to its order by Uid.
        /// </summary>
        public static PendingOrderItem ToHostRecord(this PeltaLin.Domain.Objects.PendingOrderItem record)
        {
            if (record == null)
            {
                return null;
            }
            // Quantity and HistoryQuantity are both carried, as are DishesStatus and the combo
            // group fields, so an item converted here keeps its dish status and promotion
            // grouping.
            return new PendingOrderItem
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
        /// In the item list form, a null sequence returns null, null items stay as null entries,
        /// and ToList converts everything at once in source order; for example, two items in give a
        /// two-element list.
        /// </summary>
        public static List<PendingOrderItem> ToHostRecords(this IEnumerable<PeltaLin.Domain.Objects.PendingOrderItem> records)
        {
            return records?.Select(T => T.ToHostRecord()).ToList();
        }
    }
}
