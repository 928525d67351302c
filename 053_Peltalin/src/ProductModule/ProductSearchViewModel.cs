/*
 * Runs the product search screen. Typing into InputKey starts a 500 ms background-priority
 * DispatcherTimer, and its tick calls Search. Search clears the list, looks up products through
 * the SearchProducts delegate or a default matching query, and turns them into
 * ProductSearchItemViewModel rows. The first row becomes SelectItem, and the Next, Last and Clear
 * commands move or drop the highlight by each row's Index. Chosen products collect in
 * SelectProductList, one at a time from an item's SelectCommand or in bulk through ConfirmCommand.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PosTouch.DAL;

namespace PeltaLin.ProductModule
{
    public class ProductSearchViewModel : Bindable
    {
        /// <summary>
        /// Public so callers can stop it; it is created in the constructor and stopped by Search
        /// and ClearData.
        /// </summary>
        public DispatcherTimer Timer;
        internal ProductSearchViewModel()
        {
            ProductItems = new ObservableCollection<ProductSearchItemViewModel>();
            SelectProductList = new List<Product>();

            // The timer is tied to the current WPF application's dispatcher, so this view model
            // must be built while System.Windows.Application.Current exists.
            Timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 500), DispatcherPriority.Background, AutoSearch,
                System.Windows.Application.Current.Dispatcher);
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<ProductSearchItemViewModel> ProductItems { get; set; }

        /// <summary>
        /// 用于搜索商品
        /// </summary>
        public Func<string, List<Product>> SearchProducts { get; set; }

        private ProductSearchItemViewModel selectItem;
        /// <summary>
        /// The highlighted row; ConvertToProductSearchItem sets it to the first row, and Next and
        /// Last move it by Index.
        /// </summary>
        public ProductSearchItemViewModel SelectItem
        {
            get { return selectItem; }
            set
            {
                selectItem = value;
                RaiseNotifyPropertyChanged("SelectItem");
            }
        }

        /// <summary>
        /// 已选择的商品列表
        /// </summary>
        public List<Product> SelectProductList { get; set; }

        private string inputKey;
        /// <summary>
        /// Every change also refreshes IsShowCleanText and starts the timer, so a search follows on
        /// the dispatcher; setting an empty key still schedules a search, which only clears the
        /// list.
        /// </summary>
        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
                RaiseNotifyPropertyChanged("IsShowCleanText");
                Timer?.Start();
            }
        }

        /// <summary>
        /// True while the key is non-empty; it is refreshed only through InputKey's setter.
        /// </summary>
        public bool IsShowCleanText
        {
            get { return !string.IsNullOrEmpty(inputKey); }
        }


        /// <summary>
        /// Timer tick handler; Search stops the timer, so each start leads to a single search.
        /// </summary>
        private void AutoSearch(object sender, EventArgs e)
        {
            Search();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void Search()
        {
            // Clearing and stopping come first, so an empty key leaves an empty list and the tick
            // does not repeat.
            ProductItems.Clear();
            Timer.Stop();
            if (SelectProductGetFocus != null)
            {
                SelectProductGetFocus();//解决快速输入乱选的问题
            }
            // A null or empty key ends here, after the focus callback, which is how
            // ClearTextCommand empties the results.
            if (string.IsNullOrEmpty(inputKey))
            {
                return;
            }

            var products = new List<Product>();
            // The lookup runs inside LockForWPF with a waiting message. The lambda fills products
            // and returns whether any were found, and result decides between building rows and
            // showing the not-found message.
            var result = WaitingWorkerThread.LockForWPF("系统正在进行商品查询，请稍后...".Localize(), () =>
            {
                // A caller-supplied SearchProducts delegate replaces the default query entirely.
                products = SearchProducts != null ? SearchProducts(inputKey) : SearchDefaultProducts(inputKey);
                return products != null && products.Count > 0;
            });
            if (result)
            {
                ConvertToProductSearchItem(products);
            }
            else
            {
                // When nothing is found the message is shown and the second focus call is skipped.
                AppMessageBox.Show("遗憾，查找不到相关商品！".Localize(), "知道了".Localize());
                return;
            }
            if (SelectProductGetFocus != null)
            {
                SelectProductGetFocus();//解决快速输入乱选的问题
            }
        }

        /// <summary>
        /// The default lookup sets IsHide to true and caps results at 60, and it turns on fuzzy
        /// matching only when the user config value IsUseFuzzyMatch equals "1".
        /// </summary>
        private List<Product> SearchDefaultProducts(string keyword)
        {
            var userConfigRepo = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            ProductMatchingQuery query = new ProductMatchingQuery();
            query.IsHide = true;
            query.MaxQueryCount = 60;
            if (userConfigRepo.EqualsValue(UserConfigKeys.IsUseFuzzyMatch, "1"))
            {
                query.FuzzyMatching = true;
            }
            return ProductService.GetProductMatching(keyword, query);
        }

        /// <summary>
        /// Appends rows to ProductItems without clearing it first; Search does the clearing. Each
        /// row gets a running Index, its display barcode and its name decorated with attribute
        /// text.
        /// </summary>
        public void ConvertToProductSearchItem(List<Product> products)
        {
            var snState = 1;
            // Checked once for the whole list with the SHOWSTOCKED key; its result becomes
            // IsShowInventory for every row.
            var isCashier = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.SHOWSTOCKED, false, 1L));

            List<ProductSearchItemViewModel> items = new List<ProductSearchItemViewModel>();
            if (products != null)
            {
                int i = 0;
                foreach (var product in products)
                {
                    var productItem = new ProductSearchItemViewModel(this);
                    productItem.Index = i++;
                    productItem.Product = product;
                    productItem.ProductBarcode = product.barcode;
                    productItem.IsShowInventory = isCashier;
                    if (!string.IsNullOrEmpty(product.series))
                    {
                        // Example: barcode 690123 with series A1 displays as 690123-A1.
                        productItem.ProductBarcode = productItem.ProductBarcode + "-" + product.series;
                    }
                    productItem.ProductName = product.name;
                    string attr1 = product.attribute1;
                    if (!string.IsNullOrEmpty(attr1))
                    {
                        attr1 = attr1.ToLower();
                        // Values that are just y or n in any case act as flags and are hidden; a
                        // value such as Red is kept as written, not lower-cased.
                        if (attr1 != "y" && attr1 != "n")
                        {
                            productItem.Attr1 = product.attribute1;
                        }
                    }
                    string attr2 = product.attribute2;
                    if (!string.IsNullOrEmpty(attr2))
                    {
                        attr2 = attr2.ToLower();
                        if (attr2 != "y" && attr2 != "n")
                        {
                            productItem.Attr2 = product.attribute2;
                        }
                    }
                    string attr4 = product.attribute4;
                    if (!string.IsNullOrEmpty(attr4))
                    {
                        attr4 = attr4.ToLower();
                        if (attr4 != "y" && attr4 != "n")
                        {
                            productItem.Attr4 = product.attribute4;
                        }
                    }
                    // Attribute 6 goes into the name without the y/n filter.
                    string attr6 = product.attribute6;
                    if (!string.IsNullOrEmpty(attr6))
                    {
                        productItem.Attr6 = attr6;
                        productItem.ProductName = productItem.ProductName + " (" + productItem.Attr6 + ")";
                    }
                    // Example: name Shirt, attribute6 Cotton, attribute1 Red and attribute2 XL
                    // give Shirt (Cotton) (Red、XL); attribute 4 is stored but never added to the
                    // name.
                    if (!string.IsNullOrEmpty(productItem.Attr1) || !string.IsNullOrEmpty(productItem.Attr2))
                    {
                        productItem.ProductName = productItem.ProductName + " (" + string.Join("、", productItem.Attr1, productItem.Attr2) + ")";
                    }

                    // In the auto parts industry version, a product whose uId already has a row is
                    // not added again. Instead every product in the input list with that uId,
                    // including the one already shown, has SN cleared and snState set to 1; Index
                    // was already advanced for the skipped product.
                    if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.AUTO_PARTS && items.Exists(o => o.Product.uId == product.uId))
                    {
                        foreach (var item in products)
                        {
                            if (item.uId == product.uId)
                            {
                                item.SN = "";
                                item.snState = snState;
                            }
                        }
                        continue;
                    }
                    items.Add(productItem);
                    ProductItems.Add(productItem);
                }

                // The first row is marked both through IsSelected and through SelectItem, so Next
                // and Last have a starting point.
                if (ProductItems.Count > 0)
                {
                    var firstItem = ProductItems.FirstOrDefault();
                    firstItem.IsSelected = true;
                    SelectItem = firstItem;
                }
            }
        }

        /// <summary>
        /// The null-conditional calls let this run even if a collection property was set to null.
        /// </summary>
        public void ClearData()
        {
            ProductItems?.Clear();
            SelectProductList?.Clear();
            Timer?.Stop();
        }

        /// <summary>
        /// Each get returns a new command. It empties InputKey and searches at once, which clears
        /// the list and stops the timer the setter just started.
        /// </summary>
        public IViewCommand ClearTextCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    InputKey = string.Empty;
                    Search();
                });
            }
        }
        /// <summary>
        /// 确定选择
        /// </summary>
        public void ConfirmCommand()
        {
            // Adds the Product of every row marked IsSelected, in list order, to
            // SelectProductList; entries already there are kept.
            foreach (var item in ProductItems)
            {
                if (item.IsSelected)
                {
                    SelectProductList.Add(item.Product);
                }
            }
        }

        public IViewCommand NextCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (SelectItem != null)
                    {
                        // Nothing happens at the last row. Otherwise the neighbour is found by
                        // Index + 1, not by list position, and the highlight moves so that only
                        // the new row is IsSelected.
                        if (SelectItem.Index == ProductItems.Count - 1)
                        {
                            return;
                        }
                        else
                        {
                            var nextItem = ProductItems.FirstOrDefault((o) => o.Index == (SelectItem.Index + 1));
                            SelectItem.IsSelected = false;
                            nextItem.IsSelected = true;
                            SelectItem = nextItem;
                        }
                    }
                });
            }
        }

        public IViewCommand LastCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (SelectItem != null)
                    {
                        // Nothing happens at Index 0; otherwise the row with Index - 1 takes the
                        // highlight.
                        if (SelectItem.Index == 0)
                        {
                            return;
                        }
                        else
                        {
                            var lastItem = ProductItems.FirstOrDefault((o) => o.Index == (SelectItem.Index - 1));
                            SelectItem.IsSelected = false;
                            lastItem.IsSelected = true;
                            SelectItem = lastItem;
                        }
                    }
                });
            }
        }

        public IViewCommand ClearCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Only clears the row's IsSelected; SelectItem keeps pointing at it, so Next
                    // and Last still move from there.
                    if (SelectItem != null)
                    {
                        SelectItem.IsSelected = false;
                    }
                });
            }
        }

        /// <summary>
        /// Optional view hook that Search calls before a lookup and again after a successful one;
        /// it is skipped when null.
        /// </summary>
        public Action SelectProductGetFocus;//解决快速输入乱选解决
    }
}
