/*
 * Wraps one Product from a search so the search screen can show it. ProductSearchViewModel fills
 * in the name, barcode and attribute text from outside, while the price and stock text are read
 * live from the wrapped Product. Changes to the name, barcode and selection are announced through
 * RaiseNotifyPropertyChanged. The select command records the product in the owning search view
 * model's list.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.ProductModule
{
    public class ProductSearchItemViewModel : Bindable
    {


        /// <summary>
        /// Keeps a reference back to the owning search view model so that SelectCommand can add to
        /// its SelectProductList.
        /// </summary>
        public ProductSearchItemViewModel(ProductSearchViewModel viewmodel)
        {
            ProductSearch = viewmodel;
        }

        /// <summary>
        /// 商品查询 viewmodel
        /// </summary>
        public ProductSearchViewModel ProductSearch { get; private set; }

        /// <summary>
        /// 商品
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// For attributes 1, 2 and 4, these hold only text that is not a plain y or n flag in any
        /// case; attribute 6 is copied whenever it is non-empty.
        /// </summary>
        public string Attr1 { get; set; }
        public string Attr2 { get; set; }
        public string Attr4 { get; set; }
        public string Attr6 { get; set; }

        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }

        private string productName;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }

        private string producBarcode;
        /// <summary>
        /// 商品条码
        /// </summary>
        public string ProductBarcode
        {
            get { return producBarcode; }
            set
            {
                producBarcode = value;
                RaiseNotifyPropertyChanged("ProductBarcode");
            }
        }

        private string productPrice;
        /// <summary>
        /// 商品价格
        /// </summary>
        public string ProductPrice
        {
            // Built on each read from Product.sellPrice with a currency sign in front, so Product
            // must be set before a binding reads it; no change notification is raised.
            get { return "￥" + Product.sellPrice; }
        }

        private string inventory;
        /// <summary>
        /// 库存
        /// </summary>
        public string Inventory
        {
            // A localized stock label followed by Product.stock, computed on each read; whether
            // the view shows it depends on IsShowInventory.
            get { return "库存".Localize() + Product.stock; }
        }

        /// <summary>
        /// 是否显示库存
        /// </summary>
        public bool IsShowInventory { get; set; }


        private bool isSelected;
        /// <summary>
        /// 是否已选择商品
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 选择该商品
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                // Each get returns a new command. Running it marks this row selected and appends
                // its Product to the owner's SelectProductList, adding it again on every run.
                return new ActionCommand(obj =>
                {
                    IsSelected = true;
                    ProductSearch.SelectProductList.Add(Product);
                });
            }
        }


    }
}
