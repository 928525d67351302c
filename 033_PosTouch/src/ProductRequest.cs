/*
 * Serializable header of a product request: id, totals, state, times, remark, target user and
 * optional template links. It also holds its item list. Every property simply stores and returns
 * its value. `Quantity` and `TotalAmount` are not computed from the items, so the caller must keep
 * them consistent with `ProductRequestItems`.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ProductRequest
    {
        /// <summary>
        /// Null until assigned; no list is created by default, so readers must handle null.
        /// </summary>
        private List<ProductRequestItem> productRequestItems;
        private long uId;
        /// <summary>
        /// A whole-number total, while each item's quantity is decimal, so a sum of items is not
        /// guaranteed to fit here without rounding.
        /// </summary>
        private long quantity;
        private decimal totalAmount;
        private int state;
        private DateTime datetime;
        private string remark;
        private string targetUser;
        private long? targetUserId;
        private long? _productRequestTemplateUid;
        private long? _productRequestTemplateUserId;

        public long UId
        {
            get
            {
                return this.uId;
            }
            set
            {
                this.uId = value;
            }
        }

        public long Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                this.quantity = value;
            }
        }

        public decimal TotalAmount
        {
            get
            {
                return this.totalAmount;
            }
            set
            {
                this.totalAmount = value;
            }
        }

        public int State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        public DateTime Datetime
        {
            get
            {
                return this.datetime;
            }
            set
            {
                this.datetime = value;
            }
        }

        /// <summary>
        /// Non-nullable, so an unset delivery or arrive time reads as `DateTime.MinValue` rather
        /// than null.
        /// </summary>
        public DateTime SpecifiedDeliveryTime { get; set; }

        public DateTime SpecifiedArriveTime { get; set; }

        public string Remark
        {
            get
            {
                return this.remark;
            }
            set
            {
                this.remark = value;
            }
        }

        /// <summary>
        /// Internal, so the item list is visible only inside this assembly.
        /// </summary>
        internal List<ProductRequestItem> ProductRequestItems
        {
            get
            {
                return this.productRequestItems;
            }
            set
            {
                this.productRequestItems = value;
            }
        }

        public long? TargetUserId
        {
            get
            {
                return this.targetUserId;
            }
            set
            {
                // Stored separately from `TargetUser`; setting one does not update the other.
                this.targetUserId = value;
            }
        }

        public string TargetUser
        {
            get
            {
                return this.targetUser;
            }
            set
            {
                this.targetUser = value;
            }
        }

        /// <summary>
        /// Nullable uid; null means the request has none assigned.
        /// </summary>
        public long? ProductRequestUId { get; set; }

        /// <summary>
        /// Template owner and template uid are stored independently and are both null when no
        /// template is linked.
        /// </summary>
        public long? ProductRequestTemplateUserId
        {
            get
            {
                return this._productRequestTemplateUserId;
            }
            set
            {
                this._productRequestTemplateUserId = value;
            }
        }

        public long? ProductRequestTemplateUid
        {
            get
            {
                return this._productRequestTemplateUid;
            }
            set
            {
                this._productRequestTemplateUid = value;
            }
        }

        /// <summary>
        /// Plain text name, not checked against the template uid.
        /// </summary>
        public string ProductRequestTemplateName { get; set; }
    }
}
