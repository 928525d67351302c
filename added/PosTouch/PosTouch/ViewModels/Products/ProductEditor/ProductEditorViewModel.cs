/*
 * Collects a new product's fields from the page, checks them and builds a Product. When
 * IsUploadSave is set, it creates the product on the store server before adding it to the till's
 * products. The commands are built once in the constructor; category and supplier choices pop up
 * as menus under the pressed button, and the toggles swap check-box images and styles through
 * extra change notices. Confirm runs Validate, BuildProduct and then, optionally, SaveNewProduct.
 * Only a fully successful run puts the product into SelectCurrentProduct and closes the page with
 * OK; any failure alerts and leaves the page open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PosTouch.ViewModels.Products.ProductEditor
{
    /// <summary>
    /// The till's product editor (ProductEditorPage with OrdinaryProductView): barcode, name,
    /// article number, sell/buy price, stock, member price, remark, category and supplier of a new
    /// product. Confirm creates it with the store server (IProductServices.AddProduct) and writes it
    /// into the till's products (ProductManager.AddProduct), as the temporary-dish editor does; the
    /// product created is in SelectCurrentProduct. Held in no part: written from its view
    /// (OrdinaryProductView) and its caller (NoGoodsFoundViewModel).
    /// </summary>
    public class ProductEditorViewModel : BaseWinFormViewModel<ProductEditorViewModel>
    {
        /// <summary>
        /// Resource names of the check-box images used by the two toggles.
        /// </summary>
        private const string CheckedImage = "Images.check18x18.png";
        private const string UncheckedImage = "Images.uncheck18x18.png";

        private string barCode;
        private string productName;
        private string attribute4;
        private decimal productSellPrice;
        private decimal productBuyPrice;
        private decimal stock;
        private decimal customerPrice;
        private string productRemark;
        private bool isOpenExpand;
        private bool isOpenCustomerPrice;
        private Category selectedCategory;
        private Supplier selectedSupplier;
        /// <summary>
        /// Stock entry is on unless the caller turns it off.
        /// </summary>
        private bool isAllowEditStock = true;

        public ProductEditorViewModel()
        {
            SelectCurrentProduct = new List<Product>();
            // Buy prices are shown by default; the caller may turn this off.
            ShowBuyPrice = true;
            IsOpenExpandCommand = new ActionCommand(o => IsOpenExpand = !IsOpenExpand);
            IsCustomerPriceCommand = new ActionCommand(o => IsOpenCustomerPrice = !IsOpenCustomerPrice);
            CreateBarCodeCommand = new ActionCommand(o => CreateBarCode());
            // The pressed control comes in as the parameter; anything that is not a Control shows
            // no menu.
            OpenCategoryCommand = new ActionCommand(o => ShowChoices(o as Control, GetCategories(), c => c.name, c => SelectedCategory = c));
            OpenSupplierCommand = new ActionCommand(o => ShowChoices(o as Control, GetSuppliers(), s => s.name, s => SelectedSupplier = s));
            CannelCommand = new ActionCommand(o => Close(DialogResult.Cancel));
            ConfirmCommand = new ActionCommand(o => Confirm());
        }

        /// <summary>The products created (the caller's goods-in list takes them).</summary>
        public List<Product> SelectCurrentProduct { get; private set; }

        /// <summary>The product is created with the store server (else only checked).</summary>
        public bool IsUploadSave { get; set; }

        /// <summary>The stock may be entered (the goods-in screen enters it itself).</summary>
        public bool IsAllowEditStock
        {
            get { return isAllowEditStock; }
            // Raises AllowUpdateStock, the name the view binds to and that BuildProduct reads.
            set { isAllowEditStock = value; NotifyPropertyChanged(o => o.AllowUpdateStock); }
        }

        public bool AllowUpdateStock
        {
            get { return IsAllowEditStock; }
        }

        /// <summary>The cashier may see buy prices.</summary>
        public bool ShowBuyPrice { get; set; }

        public string BarCode
        {
            get { return barCode; }
            set { barCode = value; NotifyPropertyChanged(o => o.BarCode); }
        }

        public string ProductName
        {
            get { return productName; }
            set { productName = value; NotifyPropertyChanged(o => o.ProductName); }
        }

        /// <summary>商品货号.</summary>
        public string Attribute4
        {
            get { return attribute4; }
            set { attribute4 = value; NotifyPropertyChanged(o => o.Attribute4); }
        }

        public decimal ProductSellPrice
        {
            get { return productSellPrice; }
            set { productSellPrice = value; NotifyPropertyChanged(o => o.ProductSellPrice); }
        }

        public decimal ProductBuyPrice
        {
            get { return productBuyPrice; }
            set { productBuyPrice = value; NotifyPropertyChanged(o => o.ProductBuyPrice); }
        }

        public decimal Stock
        {
            get { return stock; }
            set { stock = value; NotifyPropertyChanged(o => o.Stock); }
        }

        public decimal CustomerPrice
        {
            get { return customerPrice; }
            set { customerPrice = value; NotifyPropertyChanged(o => o.CustomerPrice); }
        }

        public string ProductRemark
        {
            get { return productRemark; }
            set { productRemark = value; NotifyPropertyChanged(o => o.ProductRemark); }
        }

        /// <summary>The extra fields (stock, member price, remark) are shown.</summary>
        public bool IsOpenExpand
        {
            get { return isOpenExpand; }
            set
            {
                isOpenExpand = value;
                NotifyPropertyChanged(o => o.IsOpenExpand);
                // The image follows the flag, so its notice is raised too.
                NotifyPropertyChanged(o => o.OpenExpandImage);
            }
        }

        public Image OpenExpandImage
        {
            get { return ResourceManager.GetImageWithDefaultResources(IsOpenExpand ? CheckedImage : UncheckedImage); }
        }

        /// <summary>The product has a member price of its own.</summary>
        public bool IsOpenCustomerPrice
        {
            get { return isOpenCustomerPrice; }
            set
            {
                isOpenCustomerPrice = value;
                NotifyPropertyChanged(o => o.IsOpenCustomerPrice);
                NotifyPropertyChanged(o => o.OpenCustomerPriceImage);
                // The image and the label style both derive from this flag.
                NotifyPropertyChanged(o => o.CustomerPriceStyle);
            }
        }

        public Image OpenCustomerPriceImage
        {
            get { return ResourceManager.GetImageWithDefaultResources(IsOpenCustomerPrice ? CheckedImage : UncheckedImage); }
        }

        /// <summary>The member price label's style (the designer's, greyed while it is off).</summary>
        public string CustomerPriceStyle
        {
            // Off shows the warning style, on the accent style.
            get { return IsOpenCustomerPrice ? "SubheadAccentColor" : "ProductEditorViewColorSizeWarning"; }
        }

        public Category SelectedCategory
        {
            get { return selectedCategory; }
            // Raises Category, the display text the button binds to; the supplier follows the same
            // pattern.
            set { selectedCategory = value; NotifyPropertyChanged(o => o.Category); }
        }

        public Supplier SelectedSupplier
        {
            get { return selectedSupplier; }
            set { selectedSupplier = value; NotifyPropertyChanged(o => o.Supplier); }
        }

        /// <summary>The category's name shown on its button.</summary>
        public string Category
        {
            // With nothing chosen, the button shows a localized prompt instead of a name.
            get { return SelectedCategory == null ? "请选择分类".Localize() : SelectedCategory.name; }
        }

        /// <summary>The supplier's name shown on its button.</summary>
        public string Supplier
        {
            get { return SelectedSupplier == null ? "请选择供货商".Localize() : SelectedSupplier.name; }
        }

        public IViewCommand IsOpenExpandCommand { get; private set; }

        public IViewCommand IsCustomerPriceCommand { get; private set; }

        public IViewCommand CreateBarCodeCommand { get; private set; }

        public IViewCommand OpenCategoryCommand { get; private set; }

        public IViewCommand OpenSupplierCommand { get; private set; }

        public IViewCommand CannelCommand { get; private set; }

        public IViewCommand ConfirmCommand { get; private set; }

        /// <summary>A new EAN-13 barcode no product of the till has.</summary>
        private void CreateBarCode()
        {
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var productServices = ObjectsContainer.GetObject<IProductServices>();
            string barcode;
            // Draws new codes until one is not already a till product's barcode; the result fills
            // BarCode for the cashier to confirm.
            do
            {
                barcode = productServices.BuildEAN13("");
            } while (productRepository.HasProductByBarcode(barcode));
            BarCode = barcode;
        }

        private static IList<Category> GetCategories()
        {
            // A null list from the repository becomes empty, so no menu appears.
            return ObjectsContainer.GetObject<ICategoryRepository>().GetALLCategorys()?.ToList() ?? new List<Category>();
        }

        private static IList<Supplier> GetSuppliers()
        {
            return ObjectsContainer.GetObject<ISupplierRepository>().GetSupplierList()?.ToList() ?? new List<Supplier>();
        }

        /// <summary>The choices as a drop-down menu under the button pressed.</summary>
        private static void ShowChoices<T>(Control owner, IList<T> choices, Func<T, string> text, Action<T> choose)
        {
            // No owner control, or no choices, means nothing is shown.
            if (owner == null || choices.Count == 0) return;
            var menu = new ContextMenuStrip();
            foreach (var choice in choices)
            {
                var item = choice;
                // Each item's click hands its own choice to choose, which sets SelectedCategory or
                // SelectedSupplier and so refreshes the button text.
                menu.Items.Add(text(item), null, (sender, e) => choose(item));
            }
            // The menu opens at the owner's left edge, just below its bottom.
            menu.Show(owner, new Point(0, owner.Height));
        }

        private void Confirm()
        {
            var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
            // A failed check alerts with the first problem found and keeps the page open with the
            // entered values.
            string error = Validate();
            if (error != null)
            {
                msgController.Alert(error);
                return;
            }
            var product = BuildProduct();
            if (IsUploadSave)
            {
                string msg = string.Empty;
                // The server call runs under the waiting dialog. A false result alerts with the
                // server's message, or an unknown-reason text when that message is empty, and the
                // page stays open.
                if (!WaitingWorkerThread.Lock("新增商品".Localize(), "正在新增商品，请稍后...".Localize(), () => SaveNewProduct(product, out msg)))
                {
                    msgController.Alert("新增商品失败，失败原因：".Localize() + (string.IsNullOrEmpty(msg) ? "未知原因".Localize() : msg));
                    return;
                }
            }
            // Cleared first, so after a confirm the list holds exactly the one product built.
            SelectCurrentProduct.Clear();
            SelectCurrentProduct.Add(product);
            Close(DialogResult.OK);
        }

        private string Validate()
        {
            // Checks run in order and the first failure wins: name, barcode, barcode already in
            // the till (trimmed), then negative prices; zero prices pass. The member price is
            // checked even while its switch is off.
            if (string.IsNullOrWhiteSpace(ProductName)) return "请输入商品名称".Localize();
            if (string.IsNullOrWhiteSpace(BarCode)) return "请输入商品条码".Localize();
            if (ObjectsContainer.GetObject<IProductRepository>().HasProductByBarcode(BarCode.Trim())) return "商品条码已存在".Localize();
            if (ProductSellPrice < 0 || ProductBuyPrice < 0 || CustomerPrice < 0) return "价格不能小于0".Localize();
            return null;
        }

        private Product BuildProduct()
        {
            // The trimmed code is the one Validate checked for duplicates and the one the uid is
            // generated from.
            var barcode = BarCode.Trim();
            // With the member-price switch off, the member price copies the sell price (sell 12,
            // typed member 10, switch off: 12). Member discount and enable are always 1, stock is
            // 0 when entry is off, no category stores 0 and no supplier stores null; both
            // timestamps are now.
            return new Product
            {
                uId = UIdGenerator.GenerateProductUid(barcode),
                barcode = barcode,
                name = ProductName.Trim(),
                pinyin = Pinyin.GetInitials(ProductName.Trim()),
                attribute4 = Attribute4,
                sellPrice = ProductSellPrice,
                buyPrice = ProductBuyPrice,
                customerPrice = IsOpenCustomerPrice ? CustomerPrice : ProductSellPrice,
                isCustomerDiscount = 1,
                stock = AllowUpdateStock ? Stock : 0,
                description = ProductRemark,
                categoryUId = SelectedCategory == null ? 0 : SelectedCategory.uid,
                sdkCategory = SelectedCategory,
                supplierUId = SelectedSupplier?.uid,
                createdDatetime = DateTime.Now,
                updatedDatetime = DateTime.Now,
                enable = 1,
            };
        }

        /// <summary>
        /// Creates a product with the store server and, once accepted, writes it into the till's
        /// products (as the temporary-dish editor does); false with msg when the server refuses.
        /// </summary>
        internal static bool SaveNewProduct(Product product, out string msg)
        {
            var productServices = ObjectsContainer.GetObject<IProductServices>();
            // The server is asked first, and only an accepted product is added to the till's
            // products, so a refusal leaves the till unchanged.
            if (!productServices.AddProduct(new List<Product> { product }, null, out msg))
            {
                return false;
            }
            ProductManager.AddProduct(product);
            return true;
        }

        private void Close(DialogResult result)
        {
            if (CurrentPage != null)
            {
                // The result goes on the page and, when there is one, on its form, before Back, so
                // both already carry it when the page returns.
                CurrentPage.PageDialogResult = result;
                if (CurrentPage.CurrentForm != null)
                {
                    CurrentPage.CurrentForm.DialogResult = result;
                }
                CurrentPage.Back();
            }
        }
    }
}
