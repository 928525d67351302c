/*
 * Wraps a domain Product as a bindable row for the UI. The constructor copies the serial number,
 * name, sell price, the two attribute fields (as color and size) and the full barcode into
 * properties, and each property setter raises a change notification through the Bindable base.
 * Those copied values have private setters, so after construction only DiscountedPrice and
 * Quantity can be changed from outside. The wrapped Product stays reachable for fields not copied
 * here.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.TicketModule.ViewModels
{
    public class ProductViewModel : Bindable
    {
        string _name;
        string _sn;
        decimal _sellPrice;
        decimal? _discountedPrice;
        int _quantity;
        string _barcode;
        string _productColor;
        string _productSize;
        Product _product;

        public ProductViewModel(Product product)
        {
            // A null product is rejected before anything reads it, because every later line
            // dereferences Product. It throws an ArgumentException with no message, not an
            // ArgumentNullException.
            if (product == null)
            {
                throw new ArgumentException();
            }

            // Product is assigned first because the remaining assignments read from the property,
            // not from the parameter.
            Product = product;
            Sn = Product.SN;
            Name = Product.name;
            SellPrice = Product.sellPrice;
            // attribute1 is exposed as color and attribute2 as size; this mapping exists only in
            // these two lines.
            ProductColor = Product.attribute1;
            ProductSize = Product.attribute2;
            Barcode = Product.fullBarcode;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        public string Sn
        {
            get
            {
                return _sn;
            }
            private set
            {
                _sn = value;
                RaiseNotifyPropertyChanged("Sn");
            }
        }

        public decimal SellPrice
        {
            get
            {
                return _sellPrice;
            }
            private set
            {
                _sellPrice = value;
                RaiseNotifyPropertyChanged("SellPrice");
            }
        }

        /// <summary>
        /// Null means no discount has been set. The constructor leaves it null until a caller
        /// assigns it.
        /// </summary>
        public decimal? DiscountedPrice
        {
            get
            {
                return _discountedPrice;
            }
            set
            {
                _discountedPrice = value;
                RaiseNotifyPropertyChanged("DiscountedPrice");
            }
        }

        /// <summary>
        /// Quantity starts at zero and accepts any int, including negative values, because this
        /// setter does no clamping.
        /// </summary>
        public int Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
            }
        }

        public string Barcode
        {
            get
            {
                return _barcode;
            }
            private set
            {
                _barcode = value;
                RaiseNotifyPropertyChanged("Barcode");
            }
        }

        public string ProductColor
        {
            get
            {
                return _productColor;
            }
            private set
            {
                _productColor = value;
                RaiseNotifyPropertyChanged("ProductColor");
            }
        }

        public string ProductSize
        {
            get
            {
                return _productSize;
            }
            private set
            {
                _productSize = value;
                RaiseNotifyPropertyChanged("ProductSize");
            }
        }

        public Product Product
        {
            get
            {
                return _product;
            }
            private set
            {
                _product = value;
                RaiseNotifyPropertyChanged("Product");
            }
        }
    }
}
