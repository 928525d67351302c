/*
 * Lists the products that can be split and lets the user pick one. ProductSeparableViewModel loads
 * ItemViewModel rows once in its constructor, and SelectProductFromKey hides the rows that do not
 * match Keyword. Each row's SelectCommand checks stock against a user config, then asks
 * ViewController to open the NewSeparableViewModel screen for that row's split uid and product.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    public class ProductSeparableViewModel : Bindable
    {
        public ProductSeparableViewModel()
        {
            InitData();
        }

        private string keyword;
        public string Keyword
        {
            set
            {
                keyword = value;
                this.RaiseNotifyPropertyChanged("Keyword");
            }
            get
            {
                return keyword;
            }
        }
        public List<ItemViewModel> ProductList { set; get; }
        public bool IsKeyboardEnabled
        {
            get
            {
                return InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.产品分割页面默认小键盘输入, "1") == "1";
            }
        }
        void InitData()
        {
            // Loading runs inside LockForWPF with a wait message, and the lambda always returns
            // true.
            PosTouch.WaitingWorkerThread.LockForWPF("正在获取分割商品数据，请稍后...".Localize("Peltalin.ProductSeparableModule"), () =>
            {
                var separableProduct = InstanceFactory.Current.GetInstance<IProductRepository>().GetSeparableProduct();
                // When the repository returns null or nothing, ProductList is never assigned and
                // stays null, which SelectProductFromKey checks for.
                if (separableProduct != null && separableProduct.Any())
                {
                    var itemList = new List<ItemViewModel>();
                    foreach (var p in separableProduct)
                    {
                        // Each entry pairs a split uid (Key) with its source product (Value);
                        // entries without a product are skipped.
                        if (p.Value != null)
                        {
                            ItemViewModel item = new ItemViewModel(p.Key, p.Value);
                            itemList.Add(item);
                        }
                    }
                    ProductList = new List<ItemViewModel>(itemList);
                }
                return true;
            }, 0);
        }

        private readonly object SelectObj = new object();
        public void SelectProductFromKey()
        {
            lock (SelectObj)
            {
                if (ProductList == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(this.keyword))
                {
                    var keywordLow = this.keyword.ToLower();
                    // Barcode and pinyin are compared lowercased and null-safely, but the name is
                    // matched case-sensitively against the original keyword. The query is lazy, so
                    // it runs again for each Contains call in the loop below.
                    var findProductUids = ProductList.Where(T => T.product.fullBarcode?.ToLower()?.Contains(keywordLow) == true ||
                    T.product.pinyin?.ToLower()?.Contains(keywordLow) == true ||
                    T.ProductName.Contains(this.keyword)).Select(T => T.SeparateUid);

                    foreach (var item in ProductList)
                    {
                        // Rows are matched by SeparateUid, so a row is shown whenever any row with
                        // the same uid matched.
                        if (findProductUids.Contains(item.SeparateUid))
                        {
                            item.IsHide = false;
                        }
                        else
                        {
                            item.IsHide = true;
                        }
                    }
                }
                else
                {
                    foreach (var item in this.ProductList)
                    {
                        item.IsHide = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One selectable row holding the split uid and the source product; its display getters read
    /// the product on every call.
    /// </summary>
    public class ItemViewModel : Bindable
    {
        internal long SeparateUid;
        internal Product product;
        internal ItemViewModel(long separateUid, Product p)
        {
            SeparateUid = separateUid;
            product = p;
            this.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(product?.path, false, true);
        }
        public string ProductName
        {
            get
            {
                return product.name;
            }
        }
        public decimal ProductPrice
        {
            get
            {
                return product.sellPrice;
            }
        }
        public string BaseUnitName
        {
            get
            {
                return product.baseUnitName;
            }
        }

        private bool isHide;
        public bool IsHide
        {
            set
            {
                if (this.isHide == value)
                {
                    return;
                }
                else
                    isHide = value;
                this.RaiseNotifyPropertyChanged("IsHide");
            }
            get
            {
                return isHide;
            }
        }

        private System.Windows.Media.ImageSource productImageSource;
        public System.Windows.Media.ImageSource ProductImageSource
        {
            get
            {
                return productImageSource;
            }
            set
            {
                productImageSource = value;
                RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                // A new command object is built on every get of SelectCommand, and the config is
                // read again each time it runs.
                return new ActionCommand(obj =>
                {
                    bool isMinuStockSeparable = InstanceFactory.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.OPERATION_PERMISSION_802, "0", "0");
                    if (!isMinuStockSeparable)
                    {
                        // When the config is not "0", stock of 0 or below is refused with a
                        // message box; a null stock makes this comparison false, so it passes.
                        if (product.stock <= 0)
                        {
                            PeltaLin.UIKit.Controls.MessageBox.Show(IntPtr.Zero, "分割商品数量不允许超过库存，请确认！".Localize("Peltalin.ProductSeparableModule"),
                                "系统消息".Localize("Peltalin.ProductSeparableModule"), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                            return;
                        }                       
                    }
                    // Opens the split screen as a dialog owned by the window that ViewController
                    // stored from the main view.
                    ViewController.Current.OpenNewSeparableView(SeparateUid, product);
                    return;
                }
                );
            }
        }
    }
}
