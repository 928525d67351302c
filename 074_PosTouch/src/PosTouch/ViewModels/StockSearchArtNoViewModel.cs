/*
 * Builds the data behind a picker that shows the products of one art number as a grid, with colors
 * as rows and sizes as columns, and turns the cashier's choices into quantities per product. The
 * constructor reads whether stock limits apply and calls LoadData, which fills the header fields,
 * collects the ordered colors and sizes, sizes the grid and creates one cell per color and size
 * pair. Selection, arrow-key movement and keypad entry then act on CurrentProductArtNoViewModel,
 * with currentItemUid and currentNeedQty holding the digits typed for that cell. SureCommand or
 * AddToShoppingcartEx fills ProductUidStock and executes BackCommand, so the caller must set
 * BackCommand and read the dictionary afterwards.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Auth;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// View model for one art number's color and size grid; the product list passed in should share
    /// that art number, since the header takes its name, image and number from the first product
    /// only.
    /// </summary>
    public class StockSearchArtNoViewModel : Bindable
    {
        #region properyies

        private static readonly decimal MinWidth = 120.0m;

        public WindowEx StockSearchArtNoWindow
        {
            get;
            set;
        }
        /// <summary>
        /// Row headers of the grid, in sort order and without duplicates; every row of
        /// ProductArtNoViewModels follows this order.
        /// </summary>
        private ObservableCollection<string> colors;
        public ObservableCollection<string> Colors
        {
            get
            {
                return colors;
            }
            set
            {
                colors = value;
                this.RaiseNotifyPropertyChanged(() => Colors);
            }
        }

        /// <summary>
        /// Column headers of the grid, in sort order and without duplicates; the cells inside each
        /// row follow this order.
        /// </summary>
        private ObservableCollection<string> sizes;
        public ObservableCollection<string> Sizes
        {
            get
            {
                return sizes;
            }
            set
            {
                sizes = value;
                this.RaiseNotifyPropertyChanged(() => Sizes);
            }
        }

        /// <summary>
        /// One cell per color and size pair, stored row by row: with 3 colors and 4 sizes, index 5
        /// is the second color with the second size.
        /// </summary>
        private ObservableCollection<ProductArtNoViewModel> productArtNoViewModels;
        public ObservableCollection<ProductArtNoViewModel> ProductArtNoViewModels
        {
            get
            {
                return productArtNoViewModels;
            }
            set
            {
                productArtNoViewModels = value;
                this.RaiseNotifyPropertyChanged(() => ProductArtNoViewModels);
            }
        }

        /// <summary>
        /// 当前选择的货号
        /// </summary>
        private ProductArtNoViewModel currentProductArtNoViewModel;
        public ProductArtNoViewModel CurrentProductArtNoViewModel
        {
            get
            {
                return currentProductArtNoViewModel;
            }
            set
            {
                currentProductArtNoViewModel = value;
                this.RaiseNotifyPropertyChanged(() => CurrentProductArtNoViewModel);
            }
        }

        /// <summary>
        /// 是否在进销存显示
        /// </summary>
        public bool IsShowStock
        {
            get;
            set;
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get;
            set;
        }

        /// <summary>
        /// 商品主图
        /// </summary>
        public ImageSource ProductImage
        {
            get;
            set;
        }

        /// <summary>
        /// 商品主图路径
        /// </summary>
        public string ProductImagePath
        {
            get;
            set;
        }

        /// <summary>
        /// 商品货号
        /// </summary>
        public string ProductArtNo
        {
            get;
            set;
        }

        /// <summary>
        /// 商品零售价
        /// </summary>
        public string ProductPrices
        {
            get;
            set;
        }

        /// <summary>
        /// 总库存
        /// </summary>
        public string ProductStock
        {
            get;
            set;
        }
        /// <summary>
        /// 商品Uid和对应的需求数量
        /// </summary>
        public Dictionary<long, decimal> ProductUidStock = new Dictionary<long, decimal>();

        /// <summary>
        /// Set by the code that opens the window; it is executed with true once ProductUidStock is
        /// ready, so it must not be null when a result is confirmed.
        /// </summary>
        public IViewCommand _backCommand;
        public IViewCommand BackCommand
        {
            get
            {
                return _backCommand;
            }
            set
            {
                _backCommand = value;
                this.RaiseNotifyPropertyChanged(() => BackCommand);
            }
        }
        public StockSearchArtNoType SourceSearchArtNoType
        {
            get;set;
        }

        /// <summary>
        /// Number of size columns and, below, number of color rows, both set by HeightAndWidth.
        /// </summary>
        private int widthCount;
        public int WidthCount
        {
            get
            {
                return widthCount;
            }
            set
            {
                widthCount = value;
                this.RaiseNotifyPropertyChanged(() => WidthCount);
            }
        }
        private int heightCount;
        public int HeightCount
        {
            get
            {
                return heightCount;
            }
            set
            {
                heightCount = value;
                this.RaiseNotifyPropertyChanged(() => HeightCount);
            }
        }

        /// <summary>
        /// 宽度值
        /// </summary>
        private decimal width;

        /// <summary>
        /// 宽度值
        /// </summary>
        public decimal Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
                this.RaiseNotifyPropertyChanged(() => Width);
            }
        }
        /// <summary>
        /// Width of a single column; it also serves as the left offset that leaves room for the
        /// color headers.
        /// </summary>
        private decimal oneWidth;

        public decimal OneWidth
        {
            get
            {
                return oneWidth;
            }
            set
            {
                oneWidth = value;
                this.RaiseNotifyPropertyChanged(() => OneWidth);
            }
        }

        private decimal height;
        /// <summary>
        /// 高度值
        /// </summary>
        public decimal Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
                this.RaiseNotifyPropertyChanged(() => Height);
            }
        }

        /// <summary>
        /// Left margin for the size header row; ItemsMargin below adds 40 on top to clear that
        /// header row.
        /// </summary>
        public Thickness SizesMargin { get; set; }

        public Thickness ItemsMargin { get; set; }

        /// <summary>
        /// 是否 允许商品售罄
        /// </summary>
        private bool stockBelowZero { get; set; }

        #endregion 



        /// <summary>
        /// Cell that the typed digits in currentNeedQty belong to; CheckCurrentNeedQty compares it
        /// with the current cell to decide whether to start over.
        /// </summary>
        private long currentItemUid = 0;
        /// <summary>
        /// Running value built from keypad digits; SetNumberToCurrentArtNo multiplies it by ten
        /// before adding each new digit.
        /// </summary>
        private decimal currentNeedQty = 0m;
        #region ctor

        /// <summary>
        /// The stock limit is read from user options only for the main sales view; for refunds it
        /// is turned off so items with no stock can still be picked.
        /// </summary>
        public StockSearchArtNoViewModel(List<Product> products, StockSearchArtNoType type = StockSearchArtNoType.MainView)
        {
            // Any other type leaves stockBelowZero at false, so no stock limit applies.
            if (type == StockSearchArtNoType.MainView)
            {
                var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
                var userOption = userOptionRepository.Get();
                this.stockBelowZero = userOption.DisableSaleWithStockBelowZero();
            }
            else if (type == StockSearchArtNoType.Refund)
            {
                this.stockBelowZero = false;
            }

            LoadData(products);
        }

        #endregion

        /// <summary>
        /// Fills the header, builds the ordered color and size lists and then creates the grid
        /// cells; the grid stays empty when there are no colors or no sizes.
        /// </summary>
        private void LoadData(List<Product> products)
        {
            #region 获取基础数据

            ICashierServices cashierServices = ObjectsContainer.GetObject<ICashierServices>();
            // Whether stock may be shown comes from a cashier permission check and is set even
            // when the product list is empty.
            IsShowStock = cashierServices.Authentication(CashierAuthKey.PosIllegalSale028, false, 1);
            // Null or empty input stops here, leaving Colors, Sizes and ProductArtNoViewModels
            // null.
            if (products == null) { return; }
            if (products?.Count == 0) { return; }


            // Name, image and art number come from the first product only.
            var minP = products.FirstOrDefault();
            ProductName = minP?.name;
            DownloadMiniProductImage(minP);

            ProductArtNo = "货号:".Localize() + minP?.attribute4;

            // Zero doubles as the "not yet set" mark for both bounds; with prices 12, 8 and 15 the
            // loop ends at 8 and 15 and shows "￥8 ～ 15", while equal prices show one value.
            decimal minPrice = 0;
            decimal maxPrice = 0;
            decimal allStocks = 0;
            foreach (var p in products)
            {
                if (p.sellPrice < minPrice || minPrice == 0)
                    minPrice = p.sellPrice;
                if (p.sellPrice > maxPrice || maxPrice == 0)
                    maxPrice = p.sellPrice;
                allStocks += p.stock;
            }
            ProductStock = string.Format("总库存:{0}".Localize(), allStocks);
            if (minPrice == maxPrice)
                this.ProductPrices = "￥" + minPrice;
            else
                this.ProductPrices = "￥" + minPrice + " ～ " + maxPrice;

            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var productCommonAttributes = productRepository.GetProductCommonAttributeByProductUIds(products.Select(T => T.uId).ToArray());

            Colors = new ObservableCollection<string>();
            Sizes = new ObservableCollection<string>();
            #region 所有颜色属性

            // The two lists hold color and size names; names are searched in the first list before
            // the base list, while sorting uses sortNo from the base list and orderNumber from the
            // other list.
            var productColorSizeRepository = ObjectsContainer.GetObject<IProductColorSizeRepository>();
            var allProductColorSize = productColorSizeRepository.GetProductColorSizeList();
            var allProductColorSizeBase = productColorSizeRepository.GetProductColorSizeBaseList();

            // Sort by base sortNo, then orderNumber, then id, with 9999 for names missing from a
            // list so those go last; Colors then takes names in the order they first appear.
            products = products.OrderBy(t => allProductColorSizeBase.FirstOrDefault(o => o.name == t.attribute1)?.sortNo ?? 9999)
                .ThenBy(t => allProductColorSize.FirstOrDefault(o => o.name == t.attribute1) == null ? 9999 : allProductColorSize.FirstOrDefault(o => o.name == t.attribute1).orderNumber)
                .ThenBy(t => t.id).ToList();
            foreach (var product in products)
            {
                string name = "";

                // Only entries of type 1 count as colors here, so an attribute1 value found only
                // with another type is not added as a row.
                name = allProductColorSize.FirstOrDefault(o => o.name == product.attribute1 && o.type == 1)?.name ?? "";

                if (string.IsNullOrEmpty(name))
                    name = allProductColorSizeBase.FirstOrDefault(o => o.name == product.attribute1 && o.type == 1)?.name ?? "";


                // Contains keeps each color once, at the place where it first appears in the
                // sorted list.
                if (!string.IsNullOrEmpty(name) && !Colors.Contains(name))
                    Colors.Add(name);
            }
            #endregion

            #region 所有尺码属性
            // Same ordering as for colors, applied to attribute2; the products list keeps this
            // size order for the cell lookup below.
            products = products.OrderBy(t => allProductColorSizeBase.FirstOrDefault(o => o.name == t.attribute2)?.sortNo ?? 9999)
                .ThenBy(t => allProductColorSize.FirstOrDefault(o => o.name == t.attribute2) == null ? 9999 : allProductColorSize.FirstOrDefault(o => o.name == t.attribute2).orderNumber)
                .ThenBy(t => t.id).ToList();
            foreach (var product in products)
            {
                string name = "";

                name = allProductColorSize.FirstOrDefault(o => o.name == product.attribute2 && o.type == 2)?.name ?? "";

                if (string.IsNullOrEmpty(name))
                    name = allProductColorSizeBase.FirstOrDefault(o => o.name == product.attribute2 && o.type == 2)?.name ?? "";

                if (!string.IsNullOrEmpty(name) && !Sizes.Contains(name))
                    Sizes.Add(name);
            }
            #endregion


            #endregion 获取基础数据
            // Must run after Colors and Sizes are filled, because it reads their counts.
            HeightAndWidth();
            ProductArtNoViewModels = new ObservableCollection<ProductArtNoViewModel>();
            // Colors outside, sizes inside, so cells are added row by row to match the layout in
            // the comment on ProductArtNoViewModels.
            if (Colors.Any() && Sizes.Any())
            {
                var isFirst = true;
                // isFirst ensures that only the first enabled cell in row order starts out
                // selected; if no cell is enabled, nothing is selected and
                // CurrentProductArtNoViewModel stays null.
                foreach (var color in Colors)
                {
                    decimal allStock = 0;
                    foreach (var size in Sizes)
                    {
                        // If several products share a color and size pair, the first one in the
                        // size-sorted list is used for the cell.
                        var product = products.FirstOrDefault(o => o.attribute1 == color && o.attribute2 == size);
                        var productArtNoViewModel = new ProductArtNoViewModel();
                        if (product != null)
                        {
                            productArtNoViewModel.UId = product.uId;
                            productArtNoViewModel.Barcode = product.barcode;

                            // A non-empty series is appended to the barcode, for example "6901-A2"
                            // for barcode 6901 and series A2.
                            if (!string.IsNullOrEmpty(product.series))
                            {
                                productArtNoViewModel.Barcode = productArtNoViewModel.Barcode + "-" + product.series;
                            }

                            productArtNoViewModel.Name = product.name;
                            productArtNoViewModel.Stock = product.stock;

                            productArtNoViewModel.SellPrice = product.sellPrice;

                            // Values that read "y" or "n" in any case are not copied into Attr1,
                            // Attr2 or Attr4, so those attributes stay unset on the cell.
                            var p = product.attribute1;
                            if (!string.IsNullOrEmpty(p))
                            {
                                p = p.ToLower();
                                if (p != "y" && p != "n")
                                {
                                    productArtNoViewModel.Attr1 = product.attribute1;
                                }
                            }
                            p = product.attribute2;
                            if (!string.IsNullOrEmpty(p))
                            {
                                p = p.ToLower();
                                if (p != "y" && p != "n")
                                {
                                    productArtNoViewModel.Attr2 = product.attribute2;
                                }
                            }
                            p = product.attribute4;
                            if (!string.IsNullOrEmpty(p))
                            {
                                p = p.ToLower();
                                if (p != "y" && p != "n")
                                {
                                    productArtNoViewModel.Attr4 = product.attribute4;
                                }
                            }
                            // Attr6 is copied as it is, without the "y"/"n" filter used for the
                            // other attributes.
                            p = product.attribute6;
                            if (!string.IsNullOrEmpty(p))
                            {                              
                                productArtNoViewModel.Attr6 = p;
                            }
                            // 一品多规处理attribute6 = 450ML/件
                            if (PosClientContext.IndustryVersion == IndustryVersion.WholesaleUnit || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.SalesIndustry)
                            {
                                // The base unit is added to Attr6 with a slash, or is used alone
                                // when Attr6 is empty, for example "件" when there is no Attr6.
                                if (!string.IsNullOrEmpty(product.baseUnitName))
                                    productArtNoViewModel.Attr6 = string.IsNullOrEmpty(productArtNoViewModel.Attr6)
                                        ? product.baseUnitName : productArtNoViewModel.Attr6 + "/" + product.baseUnitName;
                            }

                            var productSpecificationServices = ObjectsContainer.GetObject<IProductSpecificationServices>();

                            // Leisure adds the specification text to the name with a space before
                            // it, while apparel and menswear add it directly with no space.
                            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                            {
                                productArtNoViewModel.Name = productArtNoViewModel.Name + " " + productSpecificationServices.GetProductSpecification(productArtNoViewModel.Attr1, productArtNoViewModel.Attr2, "", 1);
                            }
                            else if (PosClientContext.IndustryVersion == IndustryVersion.Apparel || PosClientContext.IndustryVersion == IndustryVersion.MensWearIndustry)
                            {
                                productArtNoViewModel.Name += productSpecificationServices.GetProductSpecification(productArtNoViewModel.Attr1, productArtNoViewModel.Attr2, "", 2);
                            }

                            // A cell is enabled unless the stock limit is on and its stock is zero
                            // or less; for example, with the limit on, stock 0 disables the cell
                            // and stock 2 keeps it enabled.
                            productArtNoViewModel.IsEnable = !stockBelowZero || !(product.stock <= 0);
                            productArtNoViewModel.IsExist = true;
                            productArtNoViewModel.SelectAction = new ProductArtNoViewModel.MySelect(Select);
                        }
                        else
                        {
                            // A pair with no product becomes a disabled placeholder with stock 0
                            // and no SelectAction, so it keeps the grid square but cannot be
                            // chosen.
                            productArtNoViewModel.Stock = 0;
                            var p = color;
                            if (!string.IsNullOrEmpty(p))
                            {
                                p = p.ToLower();
                                if (p != "y" && p != "n")
                                {
                                    productArtNoViewModel.Attr1 = color;
                                }
                            }
                            p = size;
                            if (!string.IsNullOrEmpty(p))
                            {
                                p = p.ToLower();
                                if (p != "y" && p != "n")
                                {
                                    productArtNoViewModel.Attr2 = size;
                                }
                            }
                            productArtNoViewModel.IsEnable = false;
                            productArtNoViewModel.IsExist = false;
                        }
                        allStock += productArtNoViewModel.Stock ?? 0;
                        // The first enabled cell is selected through the field instead of the
                        // property, so no change notification is raised while the grid is being
                        // built.
                        if (productArtNoViewModel.IsEnable && isFirst)
                        {
                            isFirst = false;
                            productArtNoViewModel.IsSelect = true;

                            this.currentProductArtNoViewModel = productArtNoViewModel;
                        }
                        ProductArtNoViewModels.Add(productArtNoViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Called by a cell's SelectAction; it clears the selection flag on every other cell, then
        /// makes the cell with this uId the current one.
        /// </summary>
        private void Select(long uId)
        {
            foreach (var model in ProductArtNoViewModels)
            {
                if (model.UId != uId)
                    model.IsSelect = false;
            }
            CurrentProductArtNoViewModel = ProductArtNoViewModels.FirstOrDefault(o => o.UId == uId);
            CurrentProductArtNoViewModel.IsSelect = true;
        }

        /// <summary>
        /// Rows are 40 high, and 800 is split over the size columns plus one header column, with a
        /// minimum of 120 per column: 5 sizes give 800/6 ≈ 133.33 per column and a width of about
        /// 666.67, while 7 sizes give 100, raised to 120, for a width of 840.
        /// </summary>
        private void HeightAndWidth()
        {
            if (Sizes.Count == 0 || Colors.Count == 0) { return; }

            WidthCount = Sizes.Count;
            HeightCount = Colors.Count;
            Height = HeightCount * 40;
            OneWidth = 800.0m / (decimal)(WidthCount + 1);
            if (OneWidth <= 120.0m)
            {
                OneWidth = 120.0m;
                Width = 120.0m * (decimal)WidthCount;
            }
            else
            {
                Width = OneWidth * (decimal)WidthCount;
            }

            // Both margins move content right by one column so the color headers fit on the left.
            SizesMargin = new Thickness(decimal.ToDouble(OneWidth), 0, 0, 0);
            ItemsMargin = new Thickness(decimal.ToDouble(OneWidth), 40, 0, 0);
        }

        /// <summary>
        /// Collects every cell that has a needed quantity into a new ProductUidStock and closes
        /// through BackCommand; cells without a quantity are left out.
        /// </summary>
        private void AddToShoppingcart()
        {
            ProductUidStock = new Dictionary<long, decimal>();

            foreach (var product in ProductArtNoViewModels)
            {
                // Dictionary.Add throws on a second entry with the same UId.
                if (!product.IsHaveNeedQty)
                    continue;
                ProductUidStock.Add(product.UId, product.NeedQty);
            }

            BackCommand.Execute(true);
        }

        /// <summary>
        /// Returns only the selected cell, with quantity 1 when its NeedQty is zero or less;
        /// nothing happens when there is no grid or no selected cell.
        /// </summary>
        public void AddToShoppingcartEx()
        {
            if (ProductArtNoViewModels == null) return;
            var builderInfo = ProductArtNoViewModels.FirstOrDefault(T => T.IsSelect);
            if (builderInfo == null) return;
            ProductUidStock = new Dictionary<long, decimal>();
            ProductUidStock.Add(builderInfo.UId, builderInfo.NeedQty > 0 ? builderInfo.NeedQty : 1);
            BackCommand.Execute(true);
        }

        /// <summary>
        /// Adds one to the current cell's quantity, then syncs the digit buffer so typed digits
        /// continue from the new value.
        /// </summary>
        public void AddToCurrentArtNo()
        {
            if (CurrentProductArtNoViewModel == null) return;
            // With the stock limit on, the increase only happens while NeedQty is at most Stock
            // minus 1, so the total never goes past Stock: with stock 3, NeedQty goes 2 to 3 and
            // then stays at 3.
            if (!stockBelowZero ||
               (CurrentProductArtNoViewModel.NeedQty <= CurrentProductArtNoViewModel.Stock - 1))
            {
                CurrentProductArtNoViewModel.NeedQty++;
            }
            CheckCurrentNeedQty();
            this.currentNeedQty = CurrentProductArtNoViewModel.NeedQty;
        }

        /// <summary>
        /// Lowers the quantity by one without going below zero, then syncs the digit buffer the
        /// same way as AddToCurrentArtNo.
        /// </summary>
        public void DecreaseToCurrentArtNo()
        {
            if (CurrentProductArtNoViewModel == null) return;
            if (CurrentProductArtNoViewModel.NeedQty >= 1)
            {
                CurrentProductArtNoViewModel.NeedQty--;
            }
            CheckCurrentNeedQty();
            this.currentNeedQty = CurrentProductArtNoViewModel.NeedQty;
        }

        /// <summary>
        /// Sets the current cell's quantity and the digit buffer back to 0.
        /// </summary>
        public void DeleteToCurrentArtNo()
        {
            if (CurrentProductArtNoViewModel == null) return;
            CheckCurrentNeedQty();
            this.currentNeedQty = 0;
            CurrentProductArtNoViewModel.NeedQty = this.currentNeedQty;
        }

        /// <summary>
        /// Handles one keypad digit for the current cell.
        /// </summary>
        public void SetNumberToCurrentArtNo(decimal count)
        {
            if (this.currentProductArtNoViewModel == null) return;
            CheckCurrentNeedQty();
            // Digits build up the number: typing 1 and then 2 gives 0×10+1 = 1 and then 1×10+2 =
            // 12; after two increases to 2, typing 5 gives 25.
            var currentCount = currentNeedQty * 10 + count;
            // With the stock limit on, a value above Stock is rejected and both the buffer and
            // NeedQty keep their previous value, so with stock 10, typing 1 then 2 leaves 1.
            if (!stockBelowZero || (currentCount <= CurrentProductArtNoViewModel.Stock))
            {
                currentNeedQty = currentCount;
                currentProductArtNoViewModel.NeedQty = this.currentNeedQty;
            }
        }

        /// <summary>
        /// Clears the digit buffer when the selected cell has changed since the last call, so
        /// digits typed on another cell do not carry over; it assumes a current cell exists.
        /// </summary>
        private void CheckCurrentNeedQty()
        {
            if (currentProductArtNoViewModel.UId != this.currentItemUid)
                currentNeedQty = 0;
            this.currentItemUid = currentProductArtNoViewModel.UId;
        }

        /// <summary>
        /// 修改规格件数
        /// </summary>
        public IViewCommand SureCommand
        {
            get
            {
                // A new command is created on each read; executing it hands back every cell that
                // has a quantity.
                return new ActionCommand(obj =>
                {
                    AddToShoppingcart();
                });
            }
        }

        /// <summary>
        /// Moves the selection one step with the arrow keys, skipping over disabled cells in the
        /// same direction.
        /// </summary>
        public void MoveCurrentArtNo(Key key)
        {
            if (this.currentProductArtNoViewModel == null)
                return;

            // The cell's position comes from finding its attribute values in Colors and Sizes.
            var colorIndex = colors.IndexOf(currentProductArtNoViewModel.Attr1);
            var sizeIndex = sizes.IndexOf(currentProductArtNoViewModel.Attr2);              

            // The loop only repeats through the continue below; it ends at the grid edge, at a
            // pair with no cell, or at the first enabled cell.
            while (true)
            {
                switch (key)
                {                    
                    case Key.Up:
                        colorIndex--;
                        break;
                    case Key.Down:
                        colorIndex++;
                        break;
                    case Key.Left:
                        sizeIndex--;
                        break;
                    case Key.Right:
                        sizeIndex++;
                        break;
                }

                if (sizeIndex >= 0 && sizeIndex < sizes.Count
                    && colorIndex >= 0 && colorIndex < colors.Count)
                {
                    var currentArtNo = ProductArtNoViewModels
                       .FirstOrDefault(o => o.Attr1.Equals(colors[colorIndex]) && o.Attr2.Equals(sizes[sizeIndex]));

                    if (currentArtNo != null)
                    {
                        if (!currentArtNo.IsEnable)
                        {
                            // A disabled cell is skipped by stepping again in the same direction;
                            // with sizes S, M, L and M disabled, Right from S lands on L.
                            continue;
                        }
                        else
                        {
                            foreach (var model in ProductArtNoViewModels)
                            {
                                model.IsSelect = false;
                            }
                            this.CurrentProductArtNoViewModel = currentArtNo;
                            this.CurrentProductArtNoViewModel.IsSelect = true;
                        }
                    }
                }
                // Any other key leaves the indexes unchanged and reaches this break after a single
                // pass.
                break;
            }
        }

        /// <summary>
        /// 查询连锁多门店库存统计信息
        /// </summary>
        public void ShowStockInBrotherStore()
        {
            // Opens the stock view for other chain stores for the current cell, after a config
            // check, a cashier permission check and, for single-store accounts, a confirmation.
            if (CurrentProductArtNoViewModel == null)
                return;

            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // The config value must be "1"; otherwise a message names the company and no view is
            // opened.
            if (!userConfigRepository.EqualsValue(UserConfigKeys.hqRetailAuthorizeSameBrandQueryStock, "1", "1"))
            {
                AppMessageBox.Show(string.Format("{0}门店无查询连锁库存权限".Localize(), SecurityContext.Account.Company)
                    , FormStartPosition.CenterScreen);
                return;
            }

            // The cashier must also pass the permission check for chain stock, or the view stays
            // closed.
            if (!Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.PosIllegalSale040, false, 1)))
            {
                AppMessageBox.Show("您没有查看连锁门店库存的权限！".Localize(), FormStartPosition.CenterScreen);
                return;
            }

            // For a store that is neither a child store nor the master account, the first button
            // ends the flow; the second clears FlagshipSetting and checks again.
            if (!GlobalProperty.IsChildStore && !SecurityContext.Account.IsMaster)
            {
                //终端设置单门店时，本地商品被同步更新从门店变回旗舰店，查询库存时需要弹窗提示用户，并清理本地FlagshipSetting
                if (AppMessageBox.Show("系统检测到您是单门店用户！".Localize(), "单门店确认".Localize(), "确认".Localize(), "申请重测".Localize()) == DialogResult.Cancel)
                {
                    // After the setting is cleared the store status is read again; the view opens
                    // only if the store now counts as a child store.
                    var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    systemSettingRepository.Set(SystemSettingKey.FlagshipSetting, "", "");
                    if (!GlobalProperty.IsChildStore)
                    {
                        AppMessageBox.Show("系统已重新确认您是单门店用户！".Localize(), FormStartPosition.CenterScreen);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // The view is modal and owned by this picker's window; the using block disposes it
            // once it closes.
            using (var window = new StockInBrotherStoreView(new ViewModels.Stock.StockInBrotherStoreViewModel(CurrentProductArtNoViewModel.UId)))
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.SetOwner(Window.GetWindow(StockSearchArtNoWindow));
                window.ShowDialog();
            }
        }

        #region 商品图片
        /// <summary>
        /// Loads a 60x60 image for the header, using a local file when there is one and otherwise
        /// downloading it in the background.
        /// </summary>
        private void DownloadMiniProductImage(Product product)
        {
            if (product == null) return;
            // The product's own path comes first; if it is empty, the image is looked up by
            // attribute4, the art number.
            var picturePath = product?.path;
            if (string.IsNullOrEmpty(picturePath))
            {
                var imageResolversManager = ObjectsContainer.GetObject<IProductImageRepository>();
                var image = imageResolversManager.GetImagePathBySpu(product?.attribute4);
                picturePath = image?.path;
            }

            if (string.IsNullOrEmpty(picturePath)) return;

            ProductImagePath = picturePath;

            // A path with no extension stops here, because both names below are built around the
            // extension.
            string ext = Path.GetExtension(picturePath);
            if (string.IsNullOrEmpty(ext)) return;
            // Replace changes every match of the extension text: "img/a.jpg" gives the request
            // name "img/a.jpg!/fwfh2/60x60" and the local file "img/a_60x60.jpg" under the
            // application path.
            var imageName = picturePath.Replace(ext, ext + "!/fwfh2/60x60");
            var sourcePicPath = PathHelper.Combine(PosClientContext.ApplicationPath, picturePath.Replace(ext, "_60x60" + ext));
            // A cached file is shown at once; otherwise it is downloaded first.
            if (!File.Exists(sourcePicPath))
            {
                // The download runs off the UI thread, and the image is set only if the download
                // reports success, the file opens as a bitmap and it exists.
                Task.Factory.StartNew(() =>
                {
                    if (FirstSyncManager.ProductImageDownload(sourcePicPath, imageName))
                    {
                        if (!CheckProductImageNormal(sourcePicPath)) return;

                        if (!File.Exists(sourcePicPath)) return;
                        // ProductImage is an auto-property, so it is set on the UI thread and the
                        // change is raised by hand for the binding to update.
                        PeltalinApplication.BeginInvoke(() =>
                        {
                            ProductImage = CommonResourceManager.Current.GetImageSourceFormFilePath(sourcePicPath);
                            this.RaiseNotifyPropertyChanged(() => ProductImage);
                        });
                    }
                });
            }
            else
            {
                PeltalinApplication.BeginInvoke(() =>
                {
                    ProductImage = CommonResourceManager.Current.GetImageSourceFormFilePath(sourcePicPath);
                    this.RaiseNotifyPropertyChanged(() => ProductImage);
                });
            }
        }

        /// <summary>
        /// Reports whether a file opens as a bitmap; a file that fails to open is logged and gives
        /// false.
        /// </summary>
        private bool CheckProductImageNormal(string sourcePicPath)
        {
            if (File.Exists(sourcePicPath))
            {
                var flag = true;
                try
                {
                    // The bitmap is only created and then disposed; opening it is the whole test.
                    using (new Bitmap(sourcePicPath))
                    {
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(string.Format("PictureImageHaveDamage：{0}", sourcePicPath), ex);

                    flag = false;
                }

                return flag;
            }
            // A missing file counts as normal here; the caller checks for the file separately.
            return true;
        }
        #endregion
    }
}
