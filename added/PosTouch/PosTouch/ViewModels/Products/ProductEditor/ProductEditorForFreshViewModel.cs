/*
 * Holds the editable fields of a product editor that serves both a new product and an existing
 * one. The constructor fixes which case it is, picks the view variant from the industry version,
 * and loads the enabled units before any product data, because loading matches the unit by name
 * against that list. For a new product, GuessProduct can later fill the same fields from a product
 * the till already has. The print-tag and attribute-package lists start empty, and the window
 * supplies the dialogs behind their buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.ViewModels;

namespace PosTouch.ViewModels.Products.ProductEditor
{
    /// <summary>
    /// The product editor window of the fresh, catering and pet editions (ProductEditorWindow, its
    /// expand view chosen by ProductEditorSelector from ProductEditorViewEnum): the product's unit
    /// (from the store's units), member price, the member discount / points / print-tag switches, the
    /// print tags and attribute packages chosen, and, for a new product, the fields a scanned barcode
    /// fills from a product the till already has (GuessProduct).
    /// </summary>
    public partial class ProductEditorForFreshViewModel : Bindable
    {
        private long unitUid;
        private decimal customerPrice;
        private bool isCustomerDiscount;
        private bool isCustomerIntegral;
        private bool isPrintTag;
        private string barCode;
        private string productName;
        private decimal sellPrice;

        /// <summary>
        /// No product means adding a new one.
        /// </summary>
        public ProductEditorForFreshViewModel()
            : this(null)
        {
        }

        public ProductEditorForFreshViewModel(Product product)
        {
            CurrentProduct = product;
            // Fixed at construction; GuessProduct checks it, so an editor opened on a product
            // never guesses.
            IsAddNewProduct = product == null;
            ProductEditorViewEnum = GetViewEnum(PosClientContext.IndustryVersion);
            var unitRepository = ObjectsContainer.GetObject<IProductUnitRepository>(false);
            // A missing repository or a null list gives no units. Disabled units (Enable 0) are
            // left out, so a product whose unit is disabled loads with no unit chosen.
            Units = (unitRepository?.GetAllProductUnits() ?? Enumerable.Empty<ProductUnit>()).Where(T => T.Enable != 0).ToList();
            ProductEditorPringTagSelectList = new ObservableCollection<ProductEditorPringTagViewModel>();
            ProductEditorAttributePackageSelectList = new ObservableCollection<ProductEditorAttributePackageViewModel>();
            // Each toggle flips its switch, and the setter raises the change notice the view binds
            // to.
            CustomerDiscountCommand = new ActionCommand(o => IsCustomerDiscount = !IsCustomerDiscount);
            CustomerIntegralCommand = new ActionCommand(o => IsCustomerIntegral = !IsCustomerIntegral);
            PrintTagCommand = new ActionCommand(o => IsPrintTag = !IsPrintTag);
            // These call whatever the window has set; until then, pressing the buttons does
            // nothing.
            ShowDialogPrintTagCommand = new ActionCommand(o => ShowPrintTagDialog?.Invoke());
            ShowProductEditorAttributePackageCommand = new ActionCommand(o => ShowAttributePackageDialog?.Invoke());
            // Loading comes last because LoadProduct looks the unit up in Units.
            if (product != null)
            {
                LoadProduct(product);
            }
        }

        /// <summary>
        /// The window showing the editor (set while it is open).
        /// </summary>
        public Window ProductEditorWindow { get; set; }

        public Product CurrentProduct { get; private set; }

        public bool IsAddNewProduct { get; private set; }

        public ProductEditorViewEnum ProductEditorViewEnum { get; set; }

        public List<ProductUnit> Units { get; private set; }

        public ObservableCollection<ProductEditorPringTagViewModel> ProductEditorPringTagSelectList { get; private set; }

        public ObservableCollection<ProductEditorAttributePackageViewModel> ProductEditorAttributePackageSelectList { get; private set; }

        /// <summary>
        /// What the print-tag and attribute-package buttons open (set by the window).
        /// </summary>
        public Action ShowPrintTagDialog { get; set; }

        public Action ShowAttributePackageDialog { get; set; }

        public string BarCode
        {
            get { return barCode; }
            set { RaiseNotifyPropertyChanged(ref barCode, value, "BarCode"); }
        }

        public string ProductName
        {
            get { return productName; }
            set { RaiseNotifyPropertyChanged(ref productName, value, "ProductName"); }
        }

        public decimal SellPrice
        {
            get { return sellPrice; }
            set { RaiseNotifyPropertyChanged(ref sellPrice, value, "SellPrice"); }
        }

        public long UnitUid
        {
            get { return unitUid; }
            set { RaiseNotifyPropertyChanged(ref unitUid, value, "UnitUid"); }
        }

        public decimal CustomerPrice
        {
            get { return customerPrice; }
            set { RaiseNotifyPropertyChanged(ref customerPrice, value, "CustomerPrice"); }
        }

        public bool IsCustomerDiscount
        {
            get { return isCustomerDiscount; }
            set { RaiseNotifyPropertyChanged(ref isCustomerDiscount, value, "IsCustomerDiscount"); }
        }

        public bool IsCustomerIntegral
        {
            get { return isCustomerIntegral; }
            set { RaiseNotifyPropertyChanged(ref isCustomerIntegral, value, "IsCustomerIntegral"); }
        }

        public bool IsPrintTag
        {
            get { return isPrintTag; }
            set { RaiseNotifyPropertyChanged(ref isPrintTag, value, "IsPrintTag"); }
        }

        public IViewCommand CustomerDiscountCommand { get; private set; }

        public IViewCommand CustomerIntegralCommand { get; private set; }

        public IViewCommand PrintTagCommand { get; private set; }

        public IViewCommand ShowDialogPrintTagCommand { get; private set; }

        public IViewCommand ShowProductEditorAttributePackageCommand { get; private set; }

        /// <summary>
        /// For a new product: fills the editor from the product the till already has under the scanned
        /// barcode (name, prices, unit, switches); nothing changes when there is none.
        /// </summary>
        public bool GuessProduct(string barcode)
        {
            // Only a new product with a non-blank code is guessed; an existing product keeps its
            // fields.
            if (!IsAddNewProduct || string.IsNullOrWhiteSpace(barcode)) return false;
            var repository = ObjectsContainer.GetObject<IProductRepository>(false);
            // The code is trimmed before lookup; when several products share it, the first one
            // returned is used.
            var product = repository?.GetProductByBarcode(barcode.Trim())?.FirstOrDefault();
            if (product == null) return false;
            LoadProduct(product);
            // Overwrites the product's own barcode that LoadProduct set, so the field holds the
            // scanned code, trimmed: " 6901 " becomes "6901".
            BarCode = barcode.Trim();
            return true;
        }

        private void LoadProduct(Product product)
        {
            BarCode = product.barcode;
            ProductName = product.name;
            SellPrice = product.sellPrice;
            // A null member price reads 0 and a null points flag reads off; any non-zero flag
            // counts as on.
            CustomerPrice = product.customerPrice ?? 0;
            IsCustomerDiscount = product.isCustomerDiscount != 0;
            IsCustomerIntegral = (product.isPoint ?? 0) != 0;
            // The unit is matched by name against the product's base unit, and no match leaves
            // UnitUid as it was. The print-tag switch is not loaded.
            var unit = Units.FirstOrDefault(T => T.Name == product.baseUnitName);
            if (unit != null)
            {
                UnitUid = unit.UId;
            }
        }

        private static ProductEditorViewEnum GetViewEnum(IndustryVersion industryVersion)
        {
            // Catering and Chinese food share the catering view and pet has its own. Every other
            // version, not only fresh, gets the fresh view.
            if (industryVersion == IndustryVersion.Catering || industryVersion == IndustryVersion.ChineseFood)
                return ProductEditorViewEnum.Catering;
            if (industryVersion == IndustryVersion.Pet)
                return ProductEditorViewEnum.Pet;
            return ProductEditorViewEnum.Fresh;
        }
    }
}
