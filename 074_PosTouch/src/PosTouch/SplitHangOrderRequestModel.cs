/*
 * Builds a request that splits a pending order into a paid part and an unpaid part. The unpaid
 * part becomes a new hang order record, and the paid part becomes an update to the existing order.
 * The new record is linked to the paid order through its uid as the group uid.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
    [Serializable]
    class SplitHangOrderRequestModel : BaseApiModel
    {
        public SplitHangOrderRequestModel(Owner vUser, PendingOrderExtend paidPendingOrderExtend, PendingOrderExtend unPaidPendingOrderExtend) : base(vUser)
        {
            // If either part or its Order is null, both properties stay null.
            if(paidPendingOrderExtend != null && paidPendingOrderExtend.Order != null && unPaidPendingOrderExtend != null && unPaidPendingOrderExtend.Order != null)
            {
                var sourceNumber = paidPendingOrderExtend.Order.SourceNumber;
                // For call-center orders, SourceNumber may hold several comma-separated numbers,
                // and only the last is kept: "A1,B2,C3" gives "C3". Other source types keep the
                // whole value.
                if(paidPendingOrderExtend.Order.SourceType == PendingOrderSourceType.Callcenter && !string.IsNullOrEmpty(paidPendingOrderExtend.Order.SourceNumber))
                {
                    var tempSourceNumbers = paidPendingOrderExtend.Order.SourceNumber.Split(',');
                    if(tempSourceNumbers != null && tempSourceNumbers.Count() > 0)
                        sourceNumber = tempSourceNumbers[tempSourceNumbers.Length - 1];
                }

                // The new record takes the unpaid order's uid and serializes its items and order,
                // but not its payments. Its groupUid points at the paid order.
                this.hangOrderTemp = new HangOrderTemp()
                {
                    uid = unPaidPendingOrderExtend.Order.Uid,
                    details = JsonHelper.ToJson(new PendingOrderContent() { PendingOrderItems = unPaidPendingOrderExtend.Items?.ToList(), Order = unPaidPendingOrderExtend.Order }),
                    hangTime = DateTime.Now,
                    orderNo = sourceNumber,
                    status = 0,
                    tableNo = unPaidPendingOrderExtend.Order.TableUid + ";",
                    hostExtensionVersion = "V2",
                    tableState = 20,
                    groupUid = paidPendingOrderExtend.Order.Uid
                };

                // The paid order keeps its own uid and groupUid, and its details now include its
                // payments along with its items.
                this.originalHangOrderUpdateField = new OriginalHangOrderUpdateField()
                {
                    uid = paidPendingOrderExtend.Order.Uid,
                    details = JsonHelper.ToJson(new PendingOrderContent() { PendingOrderItems = paidPendingOrderExtend.Items?.ToList(), Order = paidPendingOrderExtend.Order, PendingOrderPayments = paidPendingOrderExtend.Payments }),
                    groupUid = paidPendingOrderExtend.Order.Uid
                };
            }
        }

        public HangOrderTemp hangOrderTemp { get; set; }

        public OriginalHangOrderUpdateField originalHangOrderUpdateField { get; set; }
    }

    [Serializable]
    public class OriginalHangOrderUpdateField
    {
        public long uid { get; set; }
        public string details { get; set; }
        public long groupUid { get; set; }
    }
}
