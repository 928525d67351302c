/*
 * Wraps one Product as a selectable tile. At construction it copies the display fields from the
 * product. On each click it reloads the product by uId and hands that fresh copy to the handler.
 * When stock checking is requested and the item is sold out, the click shows an alert instead.
 * CheckSellOutState, CheckStopSellingState and GetStockString compute states that a caller assigns
 * to IsSaleOut, IsStopSelling and StockNotice. The setters of the first two also re-notify
 * IsSellOffVisible.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ProductModule
{
    public partial class ProductNodeViewModel : NodeViewModel
    {
        protected Product product;

        /// <summary>
        /// Resolved once for the type and used by the state checks. The click handlers instead
        /// resolve a repository on every call.
        /// </summary>
        private static IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);

        private bool isSaleOut;

        /// <summary>
        /// Only when this is true does a sold-out node block selection. With the default false,
        /// sold-out items still reach the handler.
        /// </summary>
        public bool RequestProductStock { get; set; }

        /// <summary>是否停售</summary>
        private bool isStopSelling;

        /// <summary>
        /// Backing field for StockNotice; assigning it directly raises no notification.
        /// </summary>
        public string stockNotice;

        private string productNumber;

        private decimal stock;

        private string unitName;

        private string attribute;

        private string specifications;

        public Product Product
        {
            get
            {
                return this.product;
            }
        }

        public bool IsSaleOut
        {
            get
            {
                return this.isSaleOut;
            }
            set
            {
                this.isSaleOut = value;
                base.RaiseNotifyPropertyChanged("IsSaleOut");
                // IsSellOffVisible is computed from IsSaleOut, so both names are raised to make
                // bindings re-read it.
                base.RaiseNotifyPropertyChanged("IsSellOffVisible");
            }
        }

        /// <summary>
        /// 是否停售
        /// </summary>
        public bool IsStopSelling
        {
            get
            {
                return isStopSelling;
            }
            set
            {
                isStopSelling = value;
                base.RaiseNotifyPropertyChanged("IsStopSelling");
                base.RaiseNotifyPropertyChanged("IsSellOffVisible");
            }
        }

        /// <summary>
        /// Shows the sell-off mark only for the QuickMeal industry, for products flagged IsSellOff,
        /// and only while the item is neither sold out nor stopped. Under NewSellOff, a recorded
        /// EstimateStock must also be positive: EstimateStock 0 gives false, and null gives true.
        /// </summary>
        public bool IsSellOffVisible
        {
            get
            {
                if (this.product == null) return false;

                //行业版本
                if (PosClientContext.IndustryVersion != IndustryVersion.QuickMeal) return false;

                if (!this.product.IsSellOff) return false;

                //判断商品是否停售或售罄
                if (IsSaleOut || IsStopSelling) return false;

                if (PosClientContext.NewSellOff)
                {
                    //如果数据库中记录的产品最后估清数量大于0
                    if (this.product.EstimateStock != null)
                    {
                        return this.product.EstimateStock.Value > 0;
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 库存
        /// </summary>
        public string StockNotice
        {
            get
            {
                return this.stockNotice;
            }
            set
            {
                this.stockNotice = value;
                base.RaiseNotifyPropertyChanged("StockNotice");
            }
        }

        public string ProductNumber
        {
            get
            {
                return this.productNumber;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<string>(ref this.productNumber, value, "ProductNumber");
            }
        }

        public long ProductUid
        {
            get;
            protected set;
        }

        public decimal Stock
        {
            get
            {
                return this.stock;
            }
            set
            {
                this.stock = value;
                base.RaiseNotifyPropertyChanged<decimal>(ref this.stock, value, "Stock");
            }
        }

        public string UnitName
        {
            get
            {
                return this.unitName;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<string>(ref this.unitName, value, "UnitName");
            }
        }

        public string Attribute
        {
            get
            {
                return this.attribute;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<string>(ref this.attribute, value, "Attribute");
            }
        }

        /// <summary>
        /// 规格信息
        /// </summary>
        public string Specifications
        {
            get
            {
                return specifications;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<string>(ref this.specifications, value, "Specifications");
            }
        }

        public ProductNodeViewModel(Product product, ProductSelector productSelector)
            : base(productSelector, ProductType.Product)
        {
            this.InitProductInfo(product);
        }

        /// <summary>
        /// Writes fields rather than properties, so no notifications are raised. A null product
        /// leaves every field at its default, and the later checks then return false or an empty
        /// string.
        /// </summary>
        private void InitProductInfo(Product product)
        {
            this.product = product;
            if (product != null)
            {
                this.stock = product.stock;
                // A present atLeastAmount is shown as the price instead of sellPrice.
                this.sellPrice = (product.atLeastAmount ?? product.sellPrice);
                this.productName = product.name;
                this.ProductUid = product.uId;
                this.productImagePath = product.path;
                this.unitName = product.baseUnitName;
                // The full barcode is preferred, and the plain barcode is the fallback.
                this.Barcode = (product.fullBarcode ?? product.barcode);
                this.attribute = product.attribute6;
                this.productNumber = product.attribute4;

                List<string> specificationList = new List<string>();
                // Values "y" and "n" in attribute1 and attribute2 are skipped as flags rather than
                // spec text. Example: "Large" and "y" give "Large", while "Large" and "Hot" give
                // "Large/Hot". With nothing left, Specifications stays null.
                if (!string.IsNullOrEmpty(product.attribute1) && product.attribute1 != "y" && product.attribute1 != "n")
                {
                    specificationList.Add(product.attribute1);
                }
                if (!string.IsNullOrEmpty(product.attribute2) && product.attribute2 != "y" && product.attribute2 != "n")
                {
                    specificationList.Add(product.attribute2);
                }
                if (specificationList.Count > 0)
                {
                    specifications = string.Join("/", specificationList);
                }
            }
        }

        protected override void OnProductInfoClick(object state)
        {
            if (this.RequestProductStock && this.IsSaleOut)
            {
                // The alert uses the name copied at construction, not the reloaded product's name.
                InstanceFactory.Current.GetInstance<IMessageController>(null, false, null).Alert(string.Format("商品【{0}】已售罄！".Localize(), base.ProductName), null, null, null);
            }
            else
            {
                if (this.product != null)
                {
                    IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                    // Only the product field is refreshed here. The display fields keep the values
                    // copied at construction.
                    this.product = productRepository.GetProductByUId(this.product.uId);
                }
                if (this.ProductHandler != null)
                {
                    BarcodeInfo barcodeInfo = state as BarcodeInfo;
                    NodeSelectedResult nodeSelectedResult;
                    // A BarcodeInfo arrives when a scan drives the selection. Its UseProduct is
                    // replaced with the reloaded product, so the handler gets the scan details
                    // together with the current data.
                    if (barcodeInfo != null)
                    {
                        barcodeInfo.UseProduct = this.product;
                        nodeSelectedResult = new BarcodeProductSelectedResult
                        {
                            BarcodeInfo = barcodeInfo,
                            NodeType = "Product",
                            Products = new Product[] { this.product }
                        };
                    }
                    else
                    {
                        nodeSelectedResult = new ProductSelectedResult
                        {
                            NodeType = "Product",
                            Products = new Product[] { this.product }
                        };
                    }
                    this.ProductHandler.OnSelected(this.FunctionEntry, ProductSelectorEntry.ProductEntry, nodeSelectedResult);
                }
            }
        }

        /// <summary>
        /// Follows the same checks and reload as OnProductInfoClick, but has no barcode branch and
        /// reports ImageEntry.
        /// </summary>
        protected override void OnImageEntryClick(object state)
        {
            if (this.RequestProductStock && this.IsSaleOut)
            {
                InstanceFactory.Current.GetInstance<IMessageController>(null, false, null).Alert(string.Format("商品【{0}】已售罄！".Localize(), base.ProductName), null, null, null);
            }
            else
            {
                if (this.product != null)
                {
                    IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                    this.product = productRepository.GetProductByUId(this.product.uId);
                }
                if (this.ProductHandler != null)
                {
                    this.ProductHandler.OnSelected(this.FunctionEntry, ProductSelectorEntry.ImageEntry, new ProductSelectedResult
                    {
                        NodeType = "Product",
                        Products = new Product[] { this.product }
                    });
                }
            }
        }

        /// <summary>
        /// 判断是否估清
        /// </summary>
        public bool CheckSellOutState(IEnumerable<long> sellOutProductUids)
        {
            // The checks run in order and the first match decides. A null product is never sold
            // out. Under NewSellOff, a sell-off product is decided only by EstimateStock <= 0, and
            // a null estimate means not sold out.
            if (this.product == null) return false;
            if (PosClientContext.NewSellOff && this.product.IsSellOff)
            {
                if (this.product.EstimateStock != null)
                {
                    return this.product.EstimateStock.Value <= 0;
                }
                return false;
            }

            // Any positive stock ends the check as not sold out. Everything below applies only at
            // zero or negative stock.
            if (product.stock > 0) return false;

            // In these two industries, a sell-off flagged product at zero stock counts as sold out
            // before any exemption is checked.
            bool isSellOffProduct = PosClientContext.IndustryVersion == IndustryVersion.QuickMeal ||
                PosClientContext.IndustryVersion == IndustryVersion.HuiYueYin;

            if (this.product.IsSellOff && isSellOffProduct) return true;

            // Products with a nonzero noStock, case products and timing products are never sold
            // out on stock grounds.
            if (this.product.noStock != 0) return false;
            if (this.product.isCaseProduct != 0) return false;
            if (ProductSettingManager.GetTimingProduct(this.product.uId) != null) return false;
            // An attribute9 of "1" marks the item sold out at zero stock without consulting the
            // user options.
            if (this.product.attribute9 == "1") return true;

            //判断库存开关
            if (ObjectsContainer.GetObject<IUserOptionRepository>(false).Get().DisableSaleWithStockBelowZero()
                && productRepository.DisableSaleBelowZeroForProduct(this.product.uId, this.product.categoryUId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否停售（餐饮）
        /// </summary>
        /// <remarks>
        /// 条件：行业和UserConfig
        /// </remarks>
        public bool CheckStopSellingState()
        {
            if (this.product == null) return false;
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

            // Stop-selling applies only to the Normal, Coffee and WaterBar industries. The config
            // key must equal "1", and the product's common attribute must have IsNewly equal to 3.
            // A missing attribute gives false.
            if (!(PosClientContext.IndustryVersion == IndustryVersion.Normal
                || PosClientContext.IndustryVersion == IndustryVersion.Coffee
                || PosClientContext.IndustryVersion == IndustryVersion.WaterBar)) return false;

            if (!userConfigRepository.EqualsValue(UserConfigKeys.方便新操作设置, "1")) return false;

            var productUId = this.product.uId;
            var attribute = productRepository.GetProductCommonAttributeByProductUId(productUId);
            if (attribute == null) return false;

            return attribute.IsNewly == 3;
        }

        private bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            // The result is read right after RaiseEvent, so the answer depends on a subscriber
            // setting IsSuccessed during that call.
            var authenticationEventArgs = new RequestCashierManagerEventArgs();
            authenticationEventArgs.CashierAuthVerify = cashierAuthKey;
            authenticationEventArgs.EnableUseCashierManagerAuth = enableChangeCashier;
            new RequestCashierManagerEvent().RaiseEvent(authenticationEventArgs);
            return authenticationEventArgs.IsSuccessed;
        }
        /// <summary>
        /// 库存文字
        /// </summary>
        public string GetStockString()
        {
            if (this.product == null) return string.Empty;
            // Text appears only when minStock is positive and stock is at or below it.
            // Authentication is checked last, so the && short-circuit prompts only for low-stock
            // items. Example: minStock 5 and stock 3 with no unit name yields the fallback unit
            // together with 3.
            if (this.product.minStock != null && this.product.minStock > 0
                && product.stock != null && product.stock <= this.product.minStock
                && this.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.查看沽清剩余数量, false, 1L)))
            {
                var unitName = this.UnitName;
                if (string.IsNullOrEmpty(this.UnitName)) unitName = "Key_Unit_件".Localize("Full", "件");
                return string.Format("Key_stock_Unit_仅剩下".Localize("Full", "仅剩下{0}{1}"), product.stock, unitName);
            }
            return string.Empty;
        }
    }
}
