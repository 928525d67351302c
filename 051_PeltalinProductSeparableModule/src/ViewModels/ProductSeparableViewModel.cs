/*
 * Lists the separable source products for the split screen and filters them by keyword. InitData
 * loads a dictionary of group uid to product behind a waiting overlay and turns each non-null
 * entry into an ItemViewModel. When the repository returns nothing, ProductList stays null.
 * Selecting a row checks the pack-follow-sell config and the stock, then asks ViewController to
 * open the split view for that row's uid and product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    /// <summary>
    /// 商品分割
    /// </summary>
    public class ProductSeparableViewModel : Bindable
    {
        /// <summary>
        /// Serialises SelectProductFromKey calls so that their IsHide updates do not interleave.
        /// </summary>
        private readonly object SelectObj = new object();
        public ProductSeparableViewModel()
        {
            this.InitData();
        }
        private string keyword;

        public string Keyword
        {
            get { return this.keyword; }
            set
            {
                this.keyword = value;
                RaiseNotifyPropertyChanged("Keyword");
            }
        }

        /// <summary>
        /// Re-read on every get. Only "1", which is also the default, enables the keyboard.
        /// </summary>
        public bool IsKeyboardEnabled
        {
            get
            {
                var repository = InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.ISystemSettingRepository>();
                int setting = repository.GetValue(SystemSettingKey.AppProductSeparableViewEnableKeyboard, "1") == "1" ? 1 : 2;
                return setting == 1;//是否启动键盘
            }
        }

        /// <summary>
        /// ProductList is assigned only when the repository returns entries, and null values are
        /// skipped. The lambda returns true in either case.
        /// </summary>
        private void InitData()
        {
            PosTouch.WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在获取分割商品数据，请稍后...", "Peltalin.ProductSeparableModule"), () =>
            {
                var productRepository = InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.IProductRepository>();
                var dic = productRepository.GetSeparableProduct();
                if (dic != null && dic.Any())
                {
                    List<ItemViewModel> itemViewModels = new List<ItemViewModel>();
                    foreach (var item in dic)
                    {
                        if(item.Value!=null)
                        {
                            var viewModel = new ItemViewModel(item.Key, item.Value);
                            itemViewModels.Add(viewModel);
                        }
                    }
                    this.ProductList = new List<ItemViewModel>(itemViewModels);
                }
                return true;
            });

        }

        public void SelectProductFromKey()
        {
            lock (SelectObj)
            {
                // ProductList is null when InitData found nothing, and then filtering does
                // nothing.
                if (this.ProductList == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(keyword))
                {
                    string keywordLow = keyword.ToLower();
                    // This collects the uids of matching rows, and those rows are the ones shown.
                    // It is a deferred query, evaluated again for each row's Contains check. A
                    // null barcode or pinyin counts as no match through the == true tests. Name
                    // and barcode are matched case-sensitively, pinyin case-insensitively.
                    var hideProducts = this.ProductList.Where(T =>T.product.fullBarcode?.Contains(keyword) == true ||
                                                              T.product.pinyin?.ToLower().Contains(keywordLow) == true ||
                                                              T.ProductName.Contains(keyword)).Select(T => T.SeparateUid);
                    foreach (var item in this.ProductList)
                    {
                        if (hideProducts.Contains(item.SeparateUid))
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

        /// <summary>
        /// 商品列表
        /// </summary>
        public List<ItemViewModel> ProductList { get; set; }
    }

    /// <summary>
    /// One source product in the list, tagged with the group uid it was loaded under. That uid is
    /// passed on to the split view.
    /// </summary>
    public class ItemViewModel: Bindable
    {
        internal long SeparateUid;//分割项Uid
        internal Product product;
        private bool isHide;

        internal ItemViewModel(long separateUid,Product p)
        {
            this.SeparateUid = separateUid;
            this.product = p;
            this.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(product?.path);
        }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool IsHide
        {
            get
            {
                return isHide;
            }
            set
            {
                // An unchanged value raises no notification.
                if (isHide == value)
                {
                    return;
                }
                isHide = value;
                RaiseNotifyPropertyChanged("IsHide");
            }
            
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName => this.product.name;

        public decimal ProductPrice => this.product.sellPrice;
        /// <summary>
        /// 基础单位
        /// </summary>
        public string BaseUnitName => this.product.baseUnitName;

        private System.Windows.Media.ImageSource productImageSource;

        public System.Windows.Media.ImageSource ProductImageSource
        {
            get { return this.productImageSource; }
            set
            {
                this.productImageSource = value;
                this.RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }

        /// <summary>
        /// A new command is built on every get. When EqualsValue does not report the
        /// pack-follow-sell config as "0", a product with stock at or below zero is refused with a
        /// message and the split view stays closed. Otherwise the view opens directly.
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                    {
                        if (!InstanceFactory.GetObject<PeltaLin.Domain.Repositories.IUserConfigRepository>().EqualsValue(UserConfigKeys.AppProductPackFollowSellConfig, "0", "0"))//1->严格按照库存分割商品 0 -> 不按照分割比例及库存
                        {
                            if (this.product.stock != null && this.product.stock <= 0)
                            {
                                PeltaLin.UIKit.Controls.MessageBox.Show(IntPtr.Zero, LocalizeExtensions.Localize("分割商品数量不允许超过库存，请确认！", "Peltalin.ProductSeparableModule"),
                                                LocalizeExtensions.Localize("系统消息", "Peltalin.ProductSeparableModule"), PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                                return;
                            }
                        }
                    //打开分割页面
                    ViewController.Current.OpenNewSeparableView(SeparateUid, product);
                });
            }
        }
    }
}
