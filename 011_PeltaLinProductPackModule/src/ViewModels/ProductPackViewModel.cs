/*
 * Drives the unpack and pack screen. A barcode search loads the matching products and pairs each
 * one with its split rules from a static rule list. OpType, set through IsUnpack, picks the side:
 * 0 builds case-product rows for splitting, and 1 builds item-product rows for assembling. Each
 * full result is kept in a private list, and a seven-row window of it is copied into the bound
 * collection whenever the page number is set. The commands read the row marked IsSelect and the
 * entered quantity, ask for confirmation, then call IProductPackService. Messages go through
 * windowService, which the page assigns on load.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Media;

namespace PeltaLin.ProductPackModule.ViewModels
{
    public class ProductPackViewModel : Bindable
    {
        #region 属性
        /// <summary>
        /// The page assigns this once it has loaded. While it is null or its window is closed,
        /// messages fall back to a box with no owner and Close does nothing.
        /// </summary>
        public INavigationWindowService windowService { get; set; }

        private ImageSource checkUnpacking;

        public ImageSource CheckUnpacking
        {
            get { return checkUnpacking; }
            set
            {
                checkUnpacking = value;
                RaiseNotifyPropertyChanged("CheckUnpacking");
            }
        }

        private ImageSource unCheckUnpacking;

        public ImageSource UnCheckUnpacking
        {
            get { return unCheckUnpacking; }
            set
            {
                unCheckUnpacking = value;
                RaiseNotifyPropertyChanged("UnCheckUnpacking");
            }
        }

        private ImageSource checkAssemble;

        public ImageSource CheckAssemble
        {
            get { return checkAssemble; }
            set
            {
                checkAssemble = value;
                RaiseNotifyPropertyChanged("CheckAssemble");
            }
        }

        private ImageSource unCheckAssemble;

        public ImageSource UnCheckAssemble
        {
            get { return unCheckAssemble; }
            set
            {
                unCheckAssemble = value;
                RaiseNotifyPropertyChanged("UnCheckAssemble");
            }
        }

        /// <summary>
        /// The screen starts in unpack mode, which matches OpType's default of 0.
        /// </summary>
        private bool isUnpack = true;

        /// <summary>
        /// 是否拆包
        /// </summary>
        public bool IsUnpack
        {
            get { return isUnpack; }
            set
            {
                isUnpack = value;
                // Switching mode also clears the search text, so a key typed in one mode is not
                // reused in the other. SearchProduct branches on OpType: 0 means unpack and 1
                // means pack.
                OpType = isUnpack ? 0 : 1;
                InputKey = string.Empty;
                RaiseNotifyPropertyChanged("IsUnpack");
            }
        }


        /// <summary>
        /// 操作类型
        /// </summary>
        public int OpType { get; set; }


        private string inputKey;

        public string InputKey
        {
            // The getter trims, so input of only spaces reads as empty. That keeps IsCanSearch
            // false and stops SearchProduct from querying.
            get { return inputKey?.Trim(); }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
                // IsCanSearch is computed from InputKey, so it must be raised here for bound
                // controls to refresh.
                RaiseNotifyPropertyChanged("IsCanSearch");
            }
        }

        public bool IsCanSearch
        {
            get
            {
                return !string.IsNullOrEmpty(InputKey);
            }
        }

        private int currentPageNumber;

        public int CurrentPageNumber
        {
            get
            {
                return currentPageNumber;
            }
            set
            {
                currentPageNumber = value;
                // Before any search the full list is null, so only the page number changes.
                if (allCaseProducts != null && allCaseProducts.Any())
                {
                    //根据分页变化商品列表项
                    int startIndex = (currentPageNumber - 1) * pageSize == 0 ? 0 : (currentPageNumber - 1) * pageSize;
                    // The last page is cut short so GetRange stays in bounds. With Total 10 and
                    // page size 7, page 1 gives 0+1+7=8, which is not over 10, so it takes 7 rows.
                    // Page 2 starts at 7, and 7+1+7=15 is over 10, so it takes 10-7=3 rows.
                    int count = startIndex + 1 + PageSize > Total ? Total - startIndex : PageSize;
                    // A new collection is built on each page change, and the CaseProducts setter
                    // also raises IsHasCaseProduct.
                    CaseProducts = new ObservableCollection<CaseProductViewModel>(allCaseProducts?.GetRange(startIndex, count));
                }
                RaiseNotifyPropertyChanged("CurrentPageNumber");
            }
        }

        private int pageSize = 7;

        /// <summary>
        /// 每页显示数量
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
                RaiseNotifyPropertyChanged("PageSize");
            }
        }

        private int total;

        /// <summary>
        /// 总数
        /// </summary>
        public int Total
        {
            get { return total; }
            set
            {
                total = value;
                RaiseNotifyPropertyChanged("Total");
            }
        }

        private int currentPageNumberForPack;

        public int CurrentPageNumberForPack
        {
            get
            {
                return currentPageNumberForPack;
            }
            set
            {
                currentPageNumberForPack = value;
                if (allCaseItemProductForPacks != null && allCaseItemProductForPacks.Any())
                {
                    //根据分页变化商品列表项
                    int startIndex = (currentPageNumberForPack - 1) * pageSize == 0 ? 0 : (currentPageNumberForPack - 1) * pageSize;
                    int count = startIndex + 1 + PageSize > TotalForPack ? TotalForPack - startIndex : PageSize;
                    CaseItemProductForPacks = new ObservableCollection<CaseItemProductForPackViewModel>(allCaseItemProductForPacks?.GetRange(startIndex, count));
                }
                RaiseNotifyPropertyChanged("CurrentPageNumberForPack");
            }
        }

        private int totalForPack;

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalForPack
        {
            get { return totalForPack; }
            set
            {
                totalForPack = value;
                RaiseNotifyPropertyChanged("TotalForPack");
            }
        }

        /// <summary>
        /// 大件商品列表
        /// </summary>
        private List<CaseProductViewModel> allCaseProducts;

        /// <summary>
        /// 大件商品列表
        /// </summary>
        private ObservableCollection<CaseProductViewModel> caseProducts;
        public ObservableCollection<CaseProductViewModel> CaseProducts
        {
            get
            {
                return caseProducts;
            }
            set
            {
                caseProducts = value;
                RaiseNotifyPropertyChanged("CaseProducts");
                // IsHasCaseProduct depends on this collection, so its change is raised together
                // with it.
                RaiseNotifyPropertyChanged("IsHasCaseProduct");
            }
        }


        private CaseProductViewModel currentCaseProduct;

        public CaseProductViewModel CurrentCaseProduct
        {
            get { return currentCaseProduct; }
            set
            {
                currentCaseProduct = value;
                RaiseNotifyPropertyChanged("CurrentCaseProduct");
            }
        }

        private decimal caseProductQuantity;

        /// <summary>
        /// 拆包大件商品数量
        /// </summary>
        public decimal CaseProductQuantity
        {
            get { return caseProductQuantity; }
            set
            {
                caseProductQuantity = value;
                RaiseNotifyPropertyChanged("CaseProductQuantity");
            }
        }

        /// <summary>
        /// 是否存在大件商品
        /// </summary>
        public bool IsHasCaseProduct
        {
            get
            {
                return CaseProducts != null && CaseProducts.Any();
            }
        }

        /// <summary>
        /// 小件商品列表
        /// </summary>
        private List<CaseItemProductForPackViewModel> allCaseItemProductForPacks;

        /// <summary>
        /// 小件商品列表
        /// </summary>
        private ObservableCollection<CaseItemProductForPackViewModel> caseItemProductForPacks;
        public ObservableCollection<CaseItemProductForPackViewModel> CaseItemProductForPacks
        {
            get
            {
                return caseItemProductForPacks;
            }
            set
            {
                caseItemProductForPacks = value;
                RaiseNotifyPropertyChanged("CaseItemProductForPacks");
                RaiseNotifyPropertyChanged("IsHasCaseProductItemForPack");
            }
        }


        private CaseItemProductForPackViewModel currentCaseItemProductForPack;

        public CaseItemProductForPackViewModel CurrentCaseItemProductForPack
        {
            get { return currentCaseItemProductForPack; }
            set
            {
                currentCaseItemProductForPack = value;
                RaiseNotifyPropertyChanged("CurrentCaseItemProductForPack");
            }
        }

        /// <summary>
        /// 是否存在小件商品
        /// </summary>
        public bool IsHasCaseProductItemForPack
        {
            get
            {
                return CaseItemProductForPacks != null && CaseItemProductForPacks.Any();
            }
        }

        private decimal caseProductPackQuantity;
        /// <summary>
        /// 组装大件商品数量
        /// </summary>
        public decimal CaseProductPackQuantity
        {
            get { return caseProductPackQuantity; }
            set
            {
                caseProductPackQuantity = value;
                RaiseNotifyPropertyChanged("CaseProductPackQuantity");
            }
        }

        /// <summary>
        /// 是否显示组装功能
        /// </summary>
        public bool IsShowPack
        {
            get
            {
                // The pack side is shown unless the user config key UsePackProduct equals "1". The
                // repository is fetched and checked on every read of this property.
                return !ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.UsePackProduct, "1");//"1"禁用组装功能
            }
        }

        /// <summary>
        /// 组合商品项
        /// </summary>
        private static Dictionary<long, CaseProductItemForRetail> _dictCaseProductItem = null;
        /// <summary>
        /// One service instance feeds both static caches below.
        /// </summary>
        private static CaseProductItemForRetailService _service = new CaseProductItemForRetailService();
        /// <summary>
        /// The dictionary is loaded from the service on first read and kept in a static field, so
        /// every instance in the process shares it.
        /// </summary>
        public static Dictionary<long, CaseProductItemForRetail> DictCaseProductItem
        {
            get
            {
                if (_dictCaseProductItem == null)
                {
                    _dictCaseProductItem = _service.GetCaseProductItem();
                }
                return _dictCaseProductItem;
            }
        }

        /// <summary>
        /// 所有已被缓存的组合商品项(仅用来界面搜索商品时匹配，减少数据库查询用)
        /// </summary>
        private static List<CaseProductItemForRetail> allCaseProductItemForRetails;
        /// <summary>
        /// This uses the same lazy static caching as DictCaseProductItem. The first read loads
        /// every rule, and SearchProduct then filters this list in memory. The field is only set
        /// while it is null, so later reads return the list from the first load.
        /// </summary>
        public static List<CaseProductItemForRetail> AllCaseProductItemForRetails
        {
            get
            {
                if (allCaseProductItemForRetails == null)
                {
                    allCaseProductItemForRetails = _service.GetAllCaseItemProducts();
                }
                return allCaseProductItemForRetails;
            }
        }

        #endregion

        public ProductPackViewModel()
        {
            InitImageSource();
        }

        private void InitImageSource()
        {
            CheckUnpacking = ResourceManager.GetImageSourceWithDefaultResources("Images.Product.CheckUnpacking.png");
            UnCheckUnpacking = ResourceManager.GetImageSourceWithDefaultResources("Images.Product.UnCheckUnpacking.png");

            CheckAssemble = ResourceManager.GetImageSourceWithDefaultResources("Images.Product.CheckAssemble.png");
            UnCheckAssemble = ResourceManager.GetImageSourceWithDefaultResources("Images.Product.UnCheckAssemble.png");
        }

        public IViewCommand SearchProductCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    SearchProduct();
                });
            }
        }

        /// <summary>
        /// 搜索商品
        /// </summary>
        public void SearchProduct()
        {
            // The check uses the trimmed InputKey. An empty key shows a prompt and leaves the
            // current lists untouched.
            if (string.IsNullOrEmpty(InputKey))
            {
                ShowMessage(LocalizeExtensions.Localize("请先输入商品完整条码！"));
                return;
            }
            //根据条码搜索拆包商品
            var products = ProductService.GetProductMatching(InputKey, null, false, false, false, false, "", true, -1, false);
            if (products == null || !products.Any())
            {
                ShowMessage(LocalizeExtensions.Localize("未查询到商品信息，请确认条码是否输入正确！"));
                return;
            }
            //获取所有商品信息
            var allProducts = ProductService.GetAllProducts();
            if (OpType == 0)
            {
                //检测是否存在可拆分配置信息
                if (AllCaseProductItemForRetails?.Any(o => products.Any(p => p.uId == o.caseProductUid)) == false)
                {
                    ShowMessage(LocalizeExtensions.Localize("未查询到拆分商品信息！"));
                    return;
                }
                // The previous unpack result is replaced on each successful lookup.
                allCaseProducts = new List<CaseProductViewModel>();
                //配置了相应的拆分规则
                foreach (var product in products)
                {
                    // A product with several rules yields several rows, one per item product. For
                    // example, a case product that splits into two different item products gives
                    // two rows.
                    var caseItemProducts = AllCaseProductItemForRetails.FindAll(o => o.caseProductUid == product.uId);
                    if (caseItemProducts != null && caseItemProducts.Any())
                    {
                        //加载可拆分的所有小件商品项
                        foreach (var caseItemProduct in caseItemProducts)
                        {
                            var pro = allProducts.FirstOrDefault(o => o.uId == caseItemProduct.caseItemProductUid);
                            // A rule whose item product is not among all products is skipped, so
                            // Total can be lower than the number of rules.
                            if (pro != null)
                            {
                                // Each row holds the case product, its item product and the rule's
                                // per-case item quantity. UnpackCommand multiplies that quantity
                                // by the entered count.
                                CaseProductViewModel cpv = new CaseProductViewModel(product, caseItemProduct.caseItemProductQuantity);
                                cpv.CurrentCaseItemProduct = new ViewModels.CaseItemProductViewModel(pro, caseItemProduct.caseItemProductQuantity);
                                allCaseProducts.Add(cpv);
                            }
                        }
                    }
                }
                // Total must be set before CurrentPageNumber, because the page setter uses it to
                // size the first page. Setting the page also fills CaseProducts.
                Total = allCaseProducts.Count; CurrentPageNumber = 1;
            }
            else if (OpType == 1)
            {
                //检测是否存在可组装配置信息
                if (AllCaseProductItemForRetails?.Any(o => products.Any(p => p.uId == o.caseItemProductUid)) == false)
                {
                    ShowMessage(LocalizeExtensions.Localize("未查询到组装商品信息！"));
                    return;
                }
                allCaseItemProductForPacks = new List<CaseItemProductForPackViewModel>();
                //配置了相应的组装规则
                foreach (var product in products)
                {
                    var caseProductItems = AllCaseProductItemForRetails.Where(o => o.caseItemProductUid == product.uId).ToList();
                    if (caseProductItems != null && caseProductItems.Count > 0)
                    {
                        //加载可组装的大件商品列表
                        foreach (var item in caseProductItems)
                        {
                            var pro = allProducts.FirstOrDefault(o => o.uId == item.caseProductUid);
                            if (pro != null)
                            {
                                CaseItemProductForPackViewModel itemp = new CaseItemProductForPackViewModel(product, item);
                                // The case side is built with quantity 1 and the rule's per-case
                                // item quantity. PackCommand divides the entered item count by
                                // that quantity.
                                itemp.CurrentCaseProductForPack = new ViewModels.CaseProductForPackViewModel(pro, 1m, null, item.caseItemProductQuantity);
                                allCaseItemProductForPacks.Add(itemp);
                            }
                        }
                    }
                }
                // TotalForPack is set before the page for the same reason as Total in unpack mode.
                TotalForPack = allCaseItemProductForPacks.Count; CurrentPageNumberForPack = 1;
            }
        }

        /// <summary>
        /// 拆包操作
        /// </summary>
        public IViewCommand UnpackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    //选择需要拆分商品
                    int quantity = 0;
                    // The selection comes only from the rows on the visible page. If several rows
                    // have IsSelect set, the first one is used.
                    CurrentCaseProduct = CaseProducts.FirstOrDefault(o => o.IsSelect);
                    if (CurrentCaseProduct == null)
                    {
                        ShowMessage(LocalizeExtensions.Localize("请选择拆包商品！"));
                        return;
                    }
                    // The decimal is parsed through its string form. A value whose text has a
                    // fractional part, such as 2.5, fails to parse and shows the whole-number
                    // message.
                    if (!int.TryParse((CaseProductQuantity).ToString(), out quantity))
                    {
                        ShowMessage(LocalizeExtensions.Localize("拆包的大件商品数量必须为整数，请确认！"));
                        return;
                    }
                    // Zero and negative counts are rejected after parsing.
                    if (quantity <= 0)
                    {
                        ShowMessage(LocalizeExtensions.Localize("大件商品数量输入错误，请确认！"));
                        return;
                    }

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(string.Format(LocalizeExtensions.Localize("· 拆分 {0} {1}【{2}】"), quantity, CurrentCaseProduct.CaseProductUnit, CurrentCaseProduct.ProductName));
                    // The confirmation shows the number of items received. With 12 items per case
                    // and 3 cases entered, it reads 36.
                    sb.Append(string.Format(LocalizeExtensions.Localize("· 得到 {0} {1}【{2}】"), (CurrentCaseProduct.CurrentCaseItemProduct.CaseItemProductQuantity * quantity), CurrentCaseProduct.CurrentCaseItemProduct.CaseItemProductUnit, CurrentCaseProduct.CurrentCaseItemProduct.ProductName));
                    //相关操作
                    if (ShowMessage(sb.ToString(), LocalizeExtensions.Localize("取消"), LocalizeExtensions.Localize("确定"), LocalizeExtensions.Localize("拆包确认")))
                    {
                        string msgResult = "";
                        // This runs only when the user picks the OK button. Each request gets a
                        // new unPackUid and lists one item: the selected case product with the
                        // entered count.
                        if (ObjectsContainer.GetObject<IProductPackService>().UnpackManually(new UnPackProductRequestModel()
                        {
                            unpackDto = new UnPackDto()
                            {
                                toUnpackItems = new List<UnPackItemDto>() { new UnPackItemDto() { productUid = CurrentCaseProduct.CaseProductUid, unpackQuantity = quantity } },
                                unPackUid = UIdGenerator.CreateNew()
                            },
                            syncVersion = "USE_SYSTEM_NOTIFYCATION_SYNC"
                        }, out msgResult))
                        {
                            ShowMessage(LocalizeExtensions.Localize("拆包成功！"));
                        }
                        else
                        {
                            // The service reports success through its return value and may fill
                            // msgResult. When msgResult is empty, a generic failure text is shown
                            // instead.
                            if (string.IsNullOrEmpty(msgResult))
                            {
                                ShowMessage(LocalizeExtensions.Localize("拆包失败！"));
                            }
                            else
                            {
                                ShowMessage(msgResult);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 组装操作
        /// </summary>
        public IViewCommand PackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    //选择需要组装商品
                    int quantity = 0;
                    // The first row on the visible pack page with IsSelect set is used.
                    CurrentCaseItemProductForPack = CaseItemProductForPacks.FirstOrDefault(o => o.IsSelect);
                    if (CurrentCaseItemProductForPack == null)
                    {
                        ShowMessage(LocalizeExtensions.Localize("请选择组装商品！"));
                        return;
                    }
                    // Here the entered number counts item products, not cases. It is parsed from
                    // the decimal's text the same way as in UnpackCommand.
                    if (!int.TryParse((CaseProductPackQuantity).ToString(), out quantity))
                    {
                        ShowMessage(LocalizeExtensions.Localize("组装的大件商品数量必须为整数，请确认！"));
                        return;
                    }
                    if (quantity <= 0)
                    {
                        ShowMessage(LocalizeExtensions.Localize("小件商品数量输入错误，请确认！"));
                        return;
                    }
                    // The item count must fill whole cases. With 12 items per case, 24 passes and
                    // yields 2 cases, while 30 leaves 6 over and is rejected.
                    if (quantity % CurrentCaseItemProductForPack.CaseItemProductQuantity != 0)
                    {
                        ShowMessage(LocalizeExtensions.Localize("小件商品数量必须为大件商品所含数量的整数倍，请确认！"));
                        return;
                    }

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(string.Format(LocalizeExtensions.Localize("· 组装 {0} {1}【{2}】"), quantity, CurrentCaseItemProductForPack.CaseItemProductUnit, CurrentCaseItemProductForPack.ProductName));
                    // After the check above the division is exact, so the confirmation shows the
                    // whole number of cases produced.
                    sb.Append(string.Format(LocalizeExtensions.Localize("· 得到 {0} {1}【{2}】"), (quantity / CurrentCaseItemProductForPack.CaseItemProductQuantity), CurrentCaseItemProductForPack.CurrentCaseProductForPack.CaseProductUnit, CurrentCaseItemProductForPack.CurrentCaseProductForPack.ProductName));
                    //相关操作
                    if (ShowMessage(sb.ToString(), LocalizeExtensions.Localize("取消"), LocalizeExtensions.Localize("确定"), LocalizeExtensions.Localize("组装确认")))
                    {
                        string msgResult = "";
                        // The request carries the number of cases, the target case product's uid
                        // and a new packUid. The item product's uid is not part of the request.
                        if (ObjectsContainer.GetObject<IProductPackService>().PackProduct(new PackProductRequestModel()
                        {
                            packToCaseProductQuantity = quantity / CurrentCaseItemProductForPack.CaseItemProductQuantity,
                            packToCaseProductUid = CurrentCaseItemProductForPack.CurrentCaseProductForPack.CaseProductUid,
                            packUid = UIdGenerator.CreateNew(),
                            syncVersion = "USE_SYSTEM_NOTIFYCATION_SYNC"
                        }, out msgResult))
                        {
                            ShowMessage(LocalizeExtensions.Localize("组装成功！"));
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(msgResult))
                            {
                                ShowMessage(LocalizeExtensions.Localize("组装失败！"));
                            }
                            else
                            {
                                ShowMessage(msgResult);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    Close();
                });
            }
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        private void Close()
        {
            // Nothing is closed if the page has not loaded yet or the window is already closed.
            if (windowService != null && !windowService.IsWindowClosed())
            {
                windowService.CloseWindow();
            }
        }

        public void ShowMessage(string msg)
        {
            string caption = LocalizeExtensions.Localize("提示");
            ShowMessage(msg, caption);
        }

        public void ShowMessage(string msg, string caption)
        {
            // Null or empty text shows no box.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // The window service is checked again inside the invoked action, at the moment the box
            // is shown.
            PeltalinApplication.Invoke(() =>
            {
                if (windowService != null && !windowService.IsWindowClosed())
                {
                    windowService.ShowMessageBox(msg, caption);
                }
                else
                {
                    // Without an open window the box has no owner and uses the default caption,
                    // ignoring the caption argument.
                    MessageBox.OKShow(null, msg, LocalizeExtensions.Localize("提示"));
                }
            });
        }

        public bool ShowMessage(string msg, string cancelButtonCaption, string okButtonCaption)
        {
            string caption = LocalizeExtensions.Localize("提示");
            // This overload only fills in the default caption and returns the four-argument
            // result.
            return ShowMessage(msg, cancelButtonCaption, okButtonCaption, caption);
        }

        public bool ShowMessage(string msg, string cancelButtonCaption, string okButtonCaption, string caption)
        {
            System.Windows.Window window = null;
            if (windowService != null && !windowService.IsWindowClosed())
            {
                window = windowService.CurrentWindow;
            }
            // The buttons are listed as cancel, OK, then a close entry, so result 1 is the OK
            // button and returns true. Cancel, close or any other result returns false. The owner
            // is the current window when one is open, otherwise null.
            if (MessageBox.Show(window, MultiOptionsMessageBoxContext.CreateMessage(caption, msg, new string[] { cancelButtonCaption, okButtonCaption, "MultiOptionsMessageBoxContext.Close.Button" }), "Theme.MultiOptionsMessageBoxWindowPage.Style1") == 1)
            {
                return true;
            }
            return false;
        }
    }
}
