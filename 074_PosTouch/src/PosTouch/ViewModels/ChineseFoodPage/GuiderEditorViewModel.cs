/*
 * Holds the guider assignment for one order line, built either from a ticket item or from a
 * pending order item whose guiders arrive as JSON text. Both constructors copy the name,
 * attributes and quantity into bindable properties and wire SetGuiderCommand. Running the command
 * converts the current SaleGuider list to Guider objects and raises a selection event. On success
 * it converts the returned Guiders back and replaces SelectedGuiders, which refreshes the
 * GuiderInfo summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PendingOrderItem = PeltaLin.HostExtension.Objects.PendingOrderItem;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class GuiderEditorViewModel : Bindable
    {
        public GuiderEditorViewModel(V_TicketItem ticketItem)
        {
            TicketItem = ticketItem;
            // SelectedGuiders stays null when the list is null or empty, and GuiderInfo then
            // yields an empty string.
            if (ticketItem?.GuiderList?.Any() == true)
            {
                SelectedGuiders = ticketItem.GuiderList;
            }
            ProductName = ticketItem?.Name;
            ProductAttributes = ticketItem?.Tags;
            Quantity = ticketItem?.Quantity ?? 0;
            SetGuiderCommand = new ActionCommand(SetGuider);
        }

        public GuiderEditorViewModel(PendingOrderItem pendingOrderItem)
        {
            OrderItem = pendingOrderItem;
            // Guiders holds a JSON array of SaleGuider; an unparsed or empty result leaves
            // SelectedGuiders null, as in the ticket constructor.
            if (!string.IsNullOrEmpty(pendingOrderItem.Guiders))
            {
                var guiders = JsonHelper.ToObject<List<SaleGuider>>(pendingOrderItem.Guiders);
                if (guiders != null && guiders.Any())
                {
                    SelectedGuiders = guiders;
                }
            }
            ProductName = pendingOrderItem?.ProductName;
            // The host attributes are copied into the domain ProductAttribute type, and a null or
            // empty list becomes null rather than an empty list.
            ProductAttributes = GetAttributes(pendingOrderItem?.ProductAttributes?.ToList());
            Quantity = pendingOrderItem?.Quantity ?? 0;
            SetGuiderCommand = new ActionCommand(SetGuider);
        }


        public PendingOrderItem OrderItem { get; private set; }
        public V_TicketItem TicketItem { get; private set; }
        private string productName;
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }
        private decimal quantity;
        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
            }
        }
        public List<ProductAttribute> ProductAttributes { get; set; }
        public static List<ProductAttribute> GetAttributes(List<PeltaLin.HostExtension.Objects.ProductAttribute> attributes)
        {
            // Null and empty input both return null, so callers of ProductAttributes must handle
            // null rather than an empty list.
            if (attributes == null || attributes.Count == 0) { return null; }
            var attributeList = new List<ProductAttribute>();
            foreach (var attribute in attributes)
            {
                attributeList.Add(new ProductAttribute
                {
                    uid = attribute.uid,
                    attributeGroup = attribute.attributeGroup,
                    attributeName = attribute.attributeName,
                    attributeValue = attribute.attributeValue,
                    packageUid = attribute.packageUid,
                    sortValue = attribute.sortValue,
                    enjoyDiscount = attribute.enjoyDiscount,
                    discountPrice = attribute.discountPrice,
                    discountMoney = attribute.discountMoney,
                    AttributeSortOrder = attribute.AttributeSortOrder,
                    PackageSortOrder = attribute.PackageSortOrder,
                    quantity = attribute.quantity,
                    fixedPrice = attribute.fixedPrice,
                    minSellQuantity = attribute.minSellQuantity
                });
            }
            return attributeList;
        }
        /// <summary>
        /// Read-only and computed on each get; it is refreshed only because the SelectedGuiders
        /// setter raises a change notice under this name.
        /// </summary>
        public string GuiderInfo
        {
            get
            {
                var guiderInfo = "";
                if (SelectedGuiders?.Any() == true)
                {
                    // Each guider becomes "Name JobNumber" and entries are joined by commas with
                    // no space, e.g. guiders A/001 and B/002 give "A 001,B 002".
                    guiderInfo = string.Join(",", SelectedGuiders.Select(o =>
                    {
                        return String.Format("{0} {1}", o.GuiderName, o.GuiderJobNumber);
                    }));
                }
                return guiderInfo;
            }
        }
        private List<SaleGuider> selectedGuiders;
        public List<SaleGuider> SelectedGuiders
        {
            get
            {
                return selectedGuiders;
            }
            set
            {
                selectedGuiders = value;
                // Only GuiderInfo is announced, so bindings on SelectedGuiders itself get no
                // change notice when the list is replaced.
                RaiseNotifyPropertyChanged("GuiderInfo");
            }
        }
        public IViewCommand SetGuiderCommand { get; }
        private void SetGuider()
        {
            var guiderEvent = new SelectGuiderEventArgs
            {
                SelectedGuiders = BulidGuider(SelectedGuiders),
                IsMultiSelectEnabled = false
            };
            // The results are read right after this call, so the event's handler must set
            // IsSuccess and SelectedGuiders before it returns.
            SelectGuiderEvent.Current.RaiseEvent(guiderEvent);
            // When IsSuccess is false, the existing selection is left unchanged.
            if (guiderEvent.IsSuccess)
            {
                this.SelectedGuiders = BulidGuider(guiderEvent.SelectedGuiders);
            }
        }

        /// <summary>
        /// Null input gives an empty list. IsDesignated is always false here, so a DESIGNATED type
        /// on an existing SaleGuider is not passed into the event.
        /// </summary>
        internal List<Guider> BulidGuider(IEnumerable<SaleGuider> saleGuiders)
        {
            var guiders = new List<Guider>();
            if (saleGuiders == null) { return guiders; }
            foreach (var saleGuider in saleGuiders)
            {
                var guider = new Guider
                {
                    JobNumber = saleGuider.GuiderJobNumber,
                    UId = saleGuider.GuiderUid,
                    Name = saleGuider.GuiderName,
                    IsDesignated = false
                };
                guiders.Add(guider);
            }
            return guiders;
        }

        /// <summary>
        /// This is the reverse mapping: IsDesignated true gives DESIGNATED, otherwise RANDOM. Null
        /// input gives an empty list, so a successful event carrying null guiders clears the
        /// selection and GuiderInfo becomes an empty string.
        /// </summary>
        internal List<SaleGuider> BulidGuider(IEnumerable<Guider> guiders)
        {
            var saleGuiders = new List<SaleGuider>();
            if (guiders == null) { return saleGuiders; }
            foreach (var guider in guiders)
            {
                var saleGuider = new SaleGuider
                {
                    GuiderJobNumber = guider.JobNumber,
                    GuiderUid = guider.UId,
                    GuiderName = guider.Name,
                    GuiderType = guider.IsDesignated ? SaleGuiderType.DESIGNATED : SaleGuiderType.RANDOM
                };
                saleGuiders.Add(saleGuider);
            }
            return saleGuiders;
        }
    }
}
