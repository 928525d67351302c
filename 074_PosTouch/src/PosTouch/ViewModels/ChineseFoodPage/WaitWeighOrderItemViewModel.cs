/*
 * Holds one pending order item that is waiting to be weighed, for binding: its name, its attribute
 * tags, the unit choices keyed by unit id, and a quantity filled from the electronic scale. The
 * constructor copies the product data. When unit exchanges are given, it replaces the default unit
 * map and selects the base unit, which also resolves ProductUnitExchange. SetQuantityCommand
 * passes the selected unit's name to the shared scale panel and reads the converted weight back
 * into Quantity.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.TicketViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    using ProductUnitExchange = PeltaLin.Domain.Objects.ProductUnitExchange;
    public class WaitWeighOrderItemViewModel : Bindable
    {
        IEnumerable<ProductUnitExchange> ProductUnitExchanges;

        public WaitWeighOrderItemViewModel(PendingOrderItem pendingOrderItem, Product p, IEnumerable<ProductUnitExchange> productUnitExchanges = null)
        {
            Product = p;
            CurrentOrderItem = pendingOrderItem;

            // Name falls back to the pending item's ProductName when p is null. pendingOrderItem
            // itself is dereferenced below, so it must not be null.
            Name = p?.name ?? pendingOrderItem?.ProductName;
            Attribute6 = p?.attribute6;

            if (pendingOrderItem.ProductAttributes?.Any()??false)
            {
                foreach (var item in pendingOrderItem.ProductAttributes)
                {
                    var os = new ChinessFoodOrderItemTagViewModel(item);
                    ProductAttributes.Add(os);

                }
            }
            // This is assigned before the loop because setting UnitKey looks units up in this
            // list. Assigning it afterwards would leave ProductUnitExchange null.
            ProductUnitExchanges = productUnitExchanges;
            if (productUnitExchanges != null && productUnitExchanges.Any())
            {
                Dis = new Dictionary<long, string>();
                foreach (var item in productUnitExchanges)
                {
                    // Dictionary.Add throws if two exchanges share a ProductUnitUId. If several
                    // have IsBase 1, the last one becomes UnitKey.
                    Dis.Add(item.ProductUnitUId, item.ProductUnitName);
                    if (item.IsBase == 1)
                    {
                        UnitKey = item.ProductUnitUId;
                    }
                }
            }
        }
        public Product Product { get;private set; }
        public PendingOrderItem CurrentOrderItem { get; private set; }
        /// <summary>
        /// Default map used when no exchanges are supplied. UnitKey starts at 0, so the command
        /// then reports "公斤".
        /// </summary>
        Dictionary<long, string> dic = new Dictionary<long, string>() { { 0, "公斤" }, { 1, "斤" } };
        public Dictionary<long, string> Dis
        {
            get { return dic; }
            set
            {
                RaiseNotifyPropertyChanged(ref dic, value);
            }
        }

        string name;
        public string Name
        {
            get { return name; }
            set
            {
                RaiseNotifyPropertyChanged(ref name, value);
            }
        }
        string attribute6;
        public string Attribute6
        {
            get { return attribute6; }
            set
            {
                RaiseNotifyPropertyChanged(ref attribute6, value);
            }
        }
        public ProductUnitExchange ProductUnitExchange { get; private set; }
        long unitKey;
        public long UnitKey
        {
            get { return unitKey; }
            set
            {
                // Null when the list is null or holds no unit with this id.
                ProductUnitExchange = ProductUnitExchanges?.FirstOrDefault(o => o.ProductUnitUId == value);
                RaiseNotifyPropertyChanged(ref unitKey, value);
            }
        }

        decimal quantity;
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                RaiseNotifyPropertyChanged(ref quantity, value);
            }
        }
        ObservableCollection<ChinessFoodOrderItemTagViewModel> productAttributes = new ObservableCollection<ChinessFoodOrderItemTagViewModel>();


        public ObservableCollection<ChinessFoodOrderItemTagViewModel> ProductAttributes
        {
            get { return productAttributes; }
            set
            {
                RaiseNotifyPropertyChanged(ref productAttributes, value);
            }
        }

        public IViewCommand SetQuantityCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    // A unitKey absent from dic leaves baseUnitName null, and that null is still
                    // written to the panel.
                    dic.TryGetValue(unitKey, out var baseUnitName);
                    ElectronicScalePanelViewModel.Current.ProductBaseUnit =  baseUnitName;

                    Quantity = ElectronicScalePanelViewModel.Current.TransferUnitWeight;
                });
            }
        }
    }
}
