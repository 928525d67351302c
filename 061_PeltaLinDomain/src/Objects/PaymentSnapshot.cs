/*
 * Collects the payment snapshot items for one order uid, with an optional ticket. Each item
 * carries a snapshot type and an execution order number. The abstract item base lets items with
 * differently typed content share one list, and GetContent returns each item's content as object.
 * AddSnapshotItem creates the list on first use, so SnapshotItems stays null until an item is
 * added. Items are kept in the order they were added, not sorted by ExecutionOrder.
 */
using System.Collections.Generic;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.PluginManage;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class PaymentSnapshot
    {
        public PaymentSnapshot(long orderUid)
        {
            this.OrderUid = orderUid;
        }

        public long OrderUid { get; set; }
        
        public V_Ticket Ticket { get; set; }

        public List<PaymentSnapshotItem> SnapshotItems { get; set; }

        public void AddSnapshotItem(PaymentSnapshotItem item)
        {
            if (SnapshotItems == null)
                SnapshotItems = new List<PaymentSnapshotItem>();

            SnapshotItems.Add(item);
        }        
    }

    public abstract class PaymentSnapshotItem
    {
        public PaymentSnapshotItem(PaymentSnapshotType paymentSnapshotType, int executionOrder)
        {
            this.PaymentSnapshotType = paymentSnapshotType;
            this.ExecutionOrder = executionOrder;
        }

        public int ExecutionOrder { get; set; }

        public PaymentSnapshotType PaymentSnapshotType { get; set; }

        public abstract object GetContent();
    }

    public class PaymentSnapshotItem<T> : PaymentSnapshotItem
    {
        public PaymentSnapshotItem(PaymentSnapshotType paymentSnapshotType, int executionOrder, T content)
            : base(paymentSnapshotType, executionOrder)
        {
            Content = content;
        }

        public T Content { get; set; }

        public override object GetContent()
        {
            return Content;
        }
    }
}
