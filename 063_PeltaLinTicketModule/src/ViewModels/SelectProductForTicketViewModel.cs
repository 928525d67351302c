/*
 * Builds a checklist of a ticket's items for picking products, and turns the ticked rows into a
 * selection dictionary. The constructor loads the product list and the stored items for the ticket
 * UId, and drops any item whose product UId is not in that list. If stored items remain, they
 * become the rows. Otherwise the rows come from the passed TicketInfo. Rows whose key is already
 * in the incoming dictionary start ticked. Confirm, called after the user toggles rows, replaces
 * DicSelectedProducts with one entry per ticked row, keyed by row Uid and holding a one-entry
 * product-to-quantity dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using System.Collections.ObjectModel;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.ViewModels
{
    public class SelectProductForTicketViewModel : Bindable
    {
        private ObservableCollection<ProductForTicketViewModel> items = new ObservableCollection<ProductForTicketViewModel>();
        public SelectProductForTicketViewModel(long ticketUid, Dictionary<long, Dictionary<Product, decimal>> dic, TicketInfo selectedTicketInfo = null)
        {
           var _product =  ObjectsContainer.GetObject<IProductRepository>(false);
           var _products = _product.GetPoductList();
            var _ticket = ObjectsContainer.GetObject<ITicketRepository>(false);
            var ticketItems = _ticket.GetTicketItemByTicketId(ticketUid);
            // Keeping only items whose ProductUId matches a product uId means the lookup below
            // always finds a product, which the row constructor needs because it reads its name.
            ticketItems = ticketItems.Where(o => _products.FirstOrDefault(p => p.uId == o.ProductUId) != null);
            if (ticketItems != null && ticketItems.Any())
            {

                // Stored items are keyed by their own UId, and a row starts ticked when that UId
                // is a key in dic.
                Items = new ObservableCollection<ProductForTicketViewModel>(ticketItems.Select(o => new ProductForTicketViewModel(_products.FirstOrDefault(p=>p.uId == o.ProductUId),o.Quantity,o.UId){ IsSelect = dic != null && dic.Any(p => p.Key == o.UId) }));
            }
            else
            {
                // Fallback rows: when ID is 0 the ProductUId becomes the key. For example, ID 0
                // with ProductUId 42 gives key 42, and the row is ticked if dic holds key 42.
                Items = new ObservableCollection<ProductForTicketViewModel>(selectedTicketInfo.TicketItems.Where(o => _products.FirstOrDefault(p => p.uId == o.ProductUId) != null).Select(o => new ProductForTicketViewModel(_products.FirstOrDefault(p => p.uId == o.ProductUId), o.Quantity, o.ID==0?o.ProductUId:o.ID){IsSelect = dic != null && dic.Any(p => p.Key == o.ID||(o.ID==0&&p.Key==o.ProductUId))}));
            }
            // The incoming dictionary is kept as is, so if Confirm finds no rows the caller gets
            // back the same selection it passed in.
            DicSelectedProducts = dic;
        }
        public ObservableCollection<ProductForTicketViewModel> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                RaiseNotifyPropertyChanged("Items");
            }
        }
        public Dictionary<long, Dictionary<Product, decimal>> DicSelectedProducts
        {
            get;
            set;
        }
        public void Confirm()
        {
            if (Items != null && Items.Any())
            {
                 // Only built when there are rows; with an empty Items the earlier
                 // DicSelectedProducts stays untouched.
                 DicSelectedProducts = new Dictionary<long, Dictionary<Product, decimal>>();

                 foreach (var item in Items)
                {
                    if (item.IsSelect)
                    {
                        Dictionary<Product, decimal> newDic = new Dictionary<Product, decimal>();
                        newDic.Add(item.p, item.Quantity);
                        // Dictionary.Add throws ArgumentException if two ticked rows share the
                        // same Uid.
                        DicSelectedProducts.Add(item.Uid, newDic);
                    }
                }
            }
        }
    }

    public class ProductForTicketViewModel : Bindable
    {
        string productName;
        decimal quantity;
        string attribute;
        bool isSelect;
        /// <summary>
        /// The product must not be null, since its name and attribute6 are read straight away;
        /// Attribute shows attribute6.
        /// </summary>
        public ProductForTicketViewModel(Product product,decimal qty,long uid)
        {
            p = product;
            ProductName = p.name;
            Quantity = qty;
            Attribute = p.attribute6;
            Uid = uid;
        }
        public long Uid
        {
            get;
            set;
        }
        public Product p
        {
            get;
            set;
        }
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

        public string Attribute
        {
            get
            {
                return attribute;
            }
            set
            {
                attribute = value;
                RaiseNotifyPropertyChanged("Attribute");
            }
        }

        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }
    }
}
