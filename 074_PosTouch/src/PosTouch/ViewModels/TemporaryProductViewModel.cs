/*
 * Collects the name, price, quantity, category, unit and kitchen printers for a temporary product,
 * then builds a Product from them and saves it. The constructor runs Init to load the category,
 * printer and unit lists before it sets the category. The order matters because the category
 * setter preselects printers from the category's stored printer uids when the default-print-tag
 * setting is on. The printer popup only toggles IsSelect on ProductEditorPringTagViewModelList,
 * and PopConfirmCommand copies the selected entries into UserPrinters, which GetProduct turns into
 * printerUids. ConfirmCommand builds the product and saves it through IProductServices under a
 * static lock; on success it stores the product in CurrentProuct, sets the page result to OK and
 * navigates back.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Products.ProductEditor;
using PeltaLin.Core;
using PeltaLin.ProductModule.ViewModels;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    public class TemporaryProductViewModel : BaseWinFormViewModel<TemporaryProductViewModel>
    {
        private List<PeltaLin.Domain.Objects.ProductUnit> productUnits;
        private PeltaLin.Domain.Objects.ProductUnit selectedProductUnit;
        /// <summary>
        /// Starts as an empty list. Init replaces it with null when the printer repository returns
        /// null, which is why every reader checks for null as well as for an empty list.
        /// </summary>
        public IEnumerable<ProductEditorPringTagViewModel> ProductEditorPringTagViewModelList { get; set; } = new List<ProductEditorPringTagViewModel>();
        public TemporaryProductViewModel(Category category)
        {
            // Init must run first: the SelectedCategory setter reads isSetDefaultPringTags and the
            // printer tag list, and both are filled only by Init.
            Init();
            Quantity = 1;
            SelectedCategory = category;
        }
        public List<PeltaLin.Domain.Objects.ProductUnit> ProductUnits
        {
            get => productUnits;
            set
            {
                productUnits = value;
                NotifyPropertyChanged((T) => T.ProductUnits);
            }
        }
        public PeltaLin.Domain.Objects.ProductUnit SelectedProductUnit
        {
            get => selectedProductUnit;
            set
            {
                selectedProductUnit = value;
                NotifyPropertyChanged((T) => T.SelectedProductUnit);
            }
        }
        // - 初始化控件
        // - 点击取消
        // - 点击确认
        #region 初始化控件
        private void Init()
        {
            // A placeholder with uid 0 goes at index 0, so picking it sets SelectedCategoryUid to
            // 0.
            var productCategorys = ObjectsContainer.GetObject<ICategoryRepository>().GetALLCategoryList(BigCategoryType.ProductCategory, true).ToList();
            productCategorys.Insert(0, new Category
            {
                name = "请选择".Localize(),
                uid = 0
            });
            CategoryNames = new List<Category>();
            foreach (var category in productCategorys)
            {
                CategoryNames.Add(category);
            }
            // 读取系统设置
            var userConfig = ObjectsContainer.GetObject<IUserConfigRepository>();
            // Only the stored value "1" turns default printers on; the fallback "0", or any other
            // value, leaves them off.
            isSetDefaultPringTags = userConfig.GetValue(UserConfigKeys.New_Product_Default_Print_Tag, "0") == "1";
            //  初始化 加载厨打
            var userPrinterRepository = ObjectsContainer.GetObject<IUserPrinterRepository>();
            var userPrinterList = userPrinterRepository.GetAll(false);
            // One tag model is made per user printer, holding its name and UId; these are the
            // options the popup shows.
            var printTagList = userPrinterList?.Select(t => new ProductEditorPringTagViewModel
            {
                Name = t.Name,
                UserPrinterUId = t.UId
            });
            this.ProductEditorPringTagViewModelList = printTagList?.ToList();
            // 获取产品单位信息
            var productUnitRepository = ObjectsContainer.GetObject<IProductUnitRepository>();
            var allProductUnits = productUnitRepository.GetAllProductUnits().ToList();
            // A placeholder with UId 0 goes at index 0; GetProduct adds a unit only when the
            // chosen UId is above 0, so the placeholder means no unit.
            allProductUnits.Insert(0, new PeltaLin.Domain.Objects.ProductUnit
            {
                Name = "请选择".Localize(),
                UId = 0
            });
            ProductUnits = new List<PeltaLin.Domain.Objects.ProductUnit>();
            foreach (var item in allProductUnits)
            {
                ProductUnits.Add(item);
            }
        }
        #endregion

        private List<Category> categoryItems;
        private Category selectedCategory;
        private long selectedCategoryUid;
        public List<Category> CategoryNames
        {
            get => categoryItems;
            set
            {
                categoryItems = value;
                NotifyPropertyChanged((T) => T.CategoryNames);
            }
        }
        public Category SelectedCategory
        {
            get => selectedCategory;
            set
            {
                // Changing the category closes the printer popup first, so selections not yet
                // confirmed are dropped.
                IsOpen = false;
                selectedCategory = value;
                if (selectedCategory != null)
                {
                    SelectedCategoryUid = selectedCategory.uid;
                }
                else
                {
                    // Clearing the category resets the uid to 0, the same value as the placeholder
                    // entry.
                    SelectedCategoryUid = 0;
                }
                // This call can replace UserPrinters. IsHasPrintTagss is computed from
                // UserPrinters, so it is notified explicitly afterwards.
                SetDefaultPringTags(selectedCategory);
                NotifyPropertyChanged((T) => T.SelectedCategory);
                NotifyPropertyChanged((T) => T.IsHasPrintTagss);
            }
        }
        public long SelectedCategoryUid
        {
            get => selectedCategoryUid;
            set
            {
                selectedCategoryUid = value;
                NotifyPropertyChanged((T) => T.SelectedCategoryUid);
            }
        }
        /// <summary>
        /// 是否设置了默认厨打
        /// </summary>
        private bool isSetDefaultPringTags { get; set; }
        /// <summary>
        /// 设置默认的厨打
        /// </summary>
        /// <param name="category"></param>
        public void SetDefaultPringTags(Category category)
        {
            // 如果不需要设置，则不进行设置
            if (!isSetDefaultPringTags)
            {
                // Each early return leaves UserPrinters as it was; only the branches below replace
                // it.
                return;
            }
            if (category == null)
            {
                return;
            }
            if (ProductEditorPringTagViewModelList == null || ProductEditorPringTagViewModelList.Count() == 0)
            {
                return;
            }

            var categoryRepository = ObjectsContainer.GetObject<ICategoryRepository>();
            var categoryPrinter = categoryRepository.GetCategoryPrinter(category.uid);
            if (categoryPrinter == null)
            {
                // A category with no printer record ends up with an empty printer set; the
                // IsSelect flags on the tags are left unchanged.
                UserPrinters = new ObservableCollection<ProductEditorPringTagViewModel>();
                return;
            }
            if (string.IsNullOrEmpty(categoryPrinter.PrinterUids))
            {
                foreach (var printTag in ProductEditorPringTagViewModelList)
                {
                    printTag.IsSelect = false;
                }
            }
            else
            {
                // Example: the value "12,35" selects the tags whose UserPrinterUId is 12 or 35.
                // Matching compares exact strings, so a part with spaces, such as " 35", matches
                // nothing.
                var userPrinterUids = categoryPrinter.PrinterUids.Split(',');
                if (userPrinterUids == null || userPrinterUids.Length == 0)
                {
                    foreach (var printTag in ProductEditorPringTagViewModelList)
                    {
                        printTag.IsSelect = false;
                    }
                }
                else
                {
                    foreach (var userPrinterUid in ProductEditorPringTagViewModelList)
                    {
                        userPrinterUid.IsSelect = userPrinterUids.Contains(userPrinterUid.UserPrinterUId.ToString());
                    }
                }
            }
            // 设置选中的厨打设置
            UserPrinters = new ObservableCollection<ProductEditorPringTagViewModel>(ProductEditorPringTagViewModelList.Where(T => T.IsSelect == true));
        }
        private string productName;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get => productName;
            set
            {
                productName = value;
                NotifyPropertyChanged((T) => T.ProductName);
            }
        }
        private decimal sellPrice;
        /// <summary>
        /// 商品售价
        /// </summary>
        public decimal SellPrice
        {
            get => sellPrice;
            set
            {
                sellPrice = value;
                NotifyPropertyChanged((T) => T.SellPrice);
            }
        }
        private decimal quantity;
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                NotifyPropertyChanged((T) => T.Quantity);
            }
        }
        /// <summary>
        /// 取消 点击
        /// </summary>
        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        ViewLocator.Back();
                    });
            }
        }

        #region 确认 点击
        /// <summary>
        /// Static, so confirms from every instance of this view model run one at a time.
        /// </summary>
        private static readonly object addProductLock = new object();
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        string msg = "";
                        // Closes the printer popup before saving.
                        IsOpen = false;
                        lock (addProductLock)
                        {
                            var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
                            // The product, including its unique barcode, is built before the
                            // waiting worker runs. Only the AddProduct call happens inside the
                            // lambda.
                            var product = GetProduct();
                            if (WaitingWorkerThread.Lock("新增临时菜".Localize(), "正在新增临时菜，请稍后...".Localize(), () =>
                            {
                                var productServices = InstanceFactory.Current.GetInstance<IProductServices>();
                                // The unit argument is 1 when GetProduct attached a unit, and null
                                // otherwise.
                                int? unit = null;
                                if (product.productUnits != null && product.productUnits.Count > 0)
                                {
                                    unit = 1;
                                }
                                // AddProduct fills msg through out inside the lambda, so the
                                // failure branch below reads the text it set.
                                return productServices.AddProduct(new List<Product>() { product }, unit, out msg);
                            }))
                            {
                                // The product is recorded in ProductManager and CurrentProuct only
                                // after the service call succeeds; the OK page result lets the
                                // caller tell a save apart from CancelCommand.
                                ProductManager.AddProduct(product);
                                msgController.Alert("新增临时菜成功".Localize());
                                CurrentProuct = product;
                                CurrentPage.PageDialogResult = DialogResult.OK;
                                ViewLocator.Back();
                            }
                            else
                            {
                                // A null or empty msg is replaced by a fixed fallback reason.
                                msgController.Alert("新增临时菜失败，失败原因：".Localize() + (string.IsNullOrEmpty(msg) ? "未知原因".Localize() : msg));
                            }
                        }
                    });
            }
        }
        #endregion

        public PeltaLin.Domain.Objects.Product CurrentProuct { get; set; }
        private ObservableCollection<ProductEditorPringTagViewModel> userPrinters;
        /// <summary>
        /// 厨打
        /// </summary>
        public ObservableCollection<ProductEditorPringTagViewModel> UserPrinters
        {
            get => userPrinters;
            set
            {
                userPrinters = value;
                NotifyPropertyChanged((T) => T.UserPrinters);
            }
        }

        private Product GetProduct()
        {
            // Every temporary product starts with a stock of 999.
            int defaultStock = 999;
            // - 设置其他属性
            Product product = new Product();
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var productServices = ObjectsContainer.GetObject<IProductServices>();
            string barcode;
            // New EAN-13 codes are generated until the repository has no product with that
            // barcode, so the barcode is unique among stored products.
            do
            {
                barcode = productServices.BuildEAN13("");
            } while (productRepository.HasProductByBarcode(barcode));
            product.barcode = barcode;
            // The uid is derived from the barcode, so it has to be set after the barcode loop.
            product.uId = UIdGenerator.GenerateProductUid(barcode);
            product.series = "";
            product.name = ProductName;
            product.sellPrice = SellPrice;
            // The buy, customer and original prices all copy the sell price; sellPrice and
            // SellPrice are the same value.
            product.buyPrice = SellPrice;
            product.customerPrice = sellPrice;
            product.isCustomerDiscount = 1;
            product.sdkCategory = SelectedCategory;
            product.createdDatetime = DateTime.Now;
            product.updatedDatetime = DateTime.Now;
            product.originalPrice = sellPrice;
            product.path = "";
            product.pinyin = Pinyin.GetInitials(ProductName);
            product.enable = 1;
            product.stock = defaultStock;
            product.isGift = 1;
            product.printProductSetting = new printProductSetting();
            // IsPrintTag is stored as "y" when on and as null when off.
            product.attribute1 = IsPrintTag ? "y" : null;
            // printerUids is set only when printers are chosen, and each UId is stored as a
            // string.
            if (this.UserPrinters != null && this.UserPrinters.Count > 0)
            {
                product.printProductSetting.printerUids = this.UserPrinters.Select(T => T.UserPrinterUId.ToString()).ToArray();
            }
            // A null SelectedProductUnit makes the lifted comparison false, and so does the
            // placeholder with UId 0; in both cases productUnits stays unset.
            if (SelectedProductUnit?.UId > 0)
            {
                var productUnitDto = new PeltaLin.Domain.Objects.ProductUnitDto
                {
                    productUid = product.uId,
                    productUnitUid = SelectedProductUnit.UId,
                    isBase = 1,
                    enable = 1,
                    exchangeQuantity = 1,
                    isRequest = 0,
                    unitName = selectedProductUnit.Name
                };
                List<PeltaLin.Domain.Objects.ProductUnitDto> productUnitDtos = new List<PeltaLin.Domain.Objects.ProductUnitDto> { productUnitDto };
                product.productUnits = productUnitDtos;
            }
            return product;
        }
        /// <summary>
        /// 显示隐藏弹窗
        /// </summary>
        public IViewCommand OpenPopCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        // With no printer tags there is nothing to choose, so the popup does not
                        // open and a message is shown instead.
                        if (ProductEditorPringTagViewModelList == null || ProductEditorPringTagViewModelList.Count() == 0)
                        {
                            AppMessageBox.Show("请先到云后台新增厨打".Localize(), FormStartPosition.CenterScreen);
                            return;
                        }
                        // 实现默认选择，不用去改变排序
                        foreach (var item in ProductEditorPringTagViewModelList)
                        {
                            // Resets every flag to match the confirmed UserPrinters. Choices
                            // toggled in an earlier popup that was closed without confirming are
                            // dropped; a null UserPrinters clears all flags.
                            item.IsSelect = UserPrinters?.Any(T => T.UserPrinterUId == item.UserPrinterUId) ?? false;
                        }
                        this.IsOpen = true;
                    });
            }
        }
        private bool isOpen;
        /// <summary>
        /// Read-only and computed from UserPrinters. The UserPrinters setter does not notify it, so
        /// SelectedCategory and PopConfirmCommand raise its notification themselves.
        /// </summary>
        public bool IsHasPrintTagss
        {
            get
            {
                return UserPrinters != null && UserPrinters.Count > 0;
            }
        }
        /// <summary>
        /// 厨打选择的关闭
        /// </summary>
        public IViewCommand ClosePopCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        // Closes without touching UserPrinters; the next open resets the flags to
                        // the confirmed set.
                        this.IsOpen = false;
                    });
            }
        }
        public IViewCommand PopConfirmCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        // Only this command turns the popup's flags into the printer set that
                        // GetProduct saves.
                        this.UserPrinters = new ObservableCollection<ProductEditorPringTagViewModel>(
                            ProductEditorPringTagViewModelList.Where(T => T.IsSelect == true));
                        NotifyPropertyChanged((T) => T.IsHasPrintTagss);
                        this.IsOpen = false;
                    });
            }
        }
        /// <summary>
        /// 数量加一
        /// </summary>
        public IViewCommand AddNumberCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        Quantity++;
                    });
            }
        }
        /// <summary>
        /// 数量减一，最少为一
        /// </summary>
        public IViewCommand SubtractNumberCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        // Decrements only while the quantity is above 1, so from 1 it stays at 1.
                        if (Quantity > 1)
                        {
                            Quantity--;
                        }
                    });
            }
        }
        /// <summary>
        /// Controls whether the printer popup is shown; category changes and confirming the product
        /// both set it to false.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                isOpen = value;
                NotifyPropertyChanged((T) => T.IsOpen);
            }
        }
        /// <summary>
        /// Saved by GetProduct into the product's attribute1.
        /// </summary>
        private bool isPrintTag;
        /// <summary>
        /// 是否打印标签
        /// </summary>
        public bool IsPrintTag
        {
            get => isPrintTag;
            set
            {
                isPrintTag = value;
                NotifyPropertyChanged((T) => T.IsPrintTag);
            }
        }
    }
}
