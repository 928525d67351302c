/*
 * Wraps a Product as a bindable row, deriving display text for name, barcode, unit, color, size
 * and promotion price from the product's fields and the current industry version. Every derived
 * getter dereferences Product, so it must be assigned before any of them is read or bound. Only
 * PrintNumber, IsSelected, SellPrice, AdjustPrice and IsGetFocusChangeNum raise change
 * notifications; the other properties are plain values or are recomputed on each read, so changing
 * them or Product later does not refresh a bound view by itself.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.LabelPriceTagModule
{
    public class ProductItemViewModel : Bindable
    {
        public long Uid { get; set; }

        /// <summary>
        /// Restaurant versions show the bare name; other versions append attribute1 and attribute2
        /// in parentheses, skipping empty values and the flag values "y" and "n". For example, name
        /// "Shirt" with attribute1 "Red" and attribute2 "XL" gives "Shirt(Red、XL)", and with only
        /// attribute2 "XL" gives "Shirt(XL)".
        /// </summary>
        public string Name {
            get {
                if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant
                    || PosClientContext.IndustryVersion == IndustryVersion.Restaurant3)
                {
                    return Product.name;
                }

                string describe = "";
                List<string> attributes = new List<string>();
                if (!string.IsNullOrEmpty(Product.attribute1)
                    && Product.attribute1 != "y"
                    && Product.attribute1 != "n")
                {
                    attributes.Add(Product.attribute1);
                }
                if (!string.IsNullOrEmpty(Product.attribute2)
                    && Product.attribute2 != "y"
                    && Product.attribute2 != "n")
                {
                    attributes.Add(Product.attribute2);
                }
                if (attributes.Count > 0)
                {//配搭多个属性名用顿号分隔
                    describe = "(" + string.Join("、", attributes) + ")";//用分号会被当做分隔符
                }

                return Product.name + describe;
            }
        }

        public string Barcode {
            get {
                // The series is appended after a hyphen only when present: barcode "6901" with
                // series "02" gives "6901-02", and an empty series gives just "6901".
                return Product.barcode + (string.IsNullOrEmpty(Product.series) ? "" : "-" + Product.series);
            }
        }
        /// <summary>
        /// These descriptive fields are plain settable values without change notification, unlike
        /// PrintNumber below.
        /// </summary>
        public string CategoryName { get; set; }
        public long? PromotionUid { get; set; }
        public string PromotionName { get; set; }
        public string PromotionDate { get; set; }
        public string BrandName { get; set; }

        /// <summary>
        /// Private backing property for PrintNumber; writes made directly to it skip the change
        /// notification.
        /// </summary>
        int printNumber { get; set; }
        public int PrintNumber
        {
            get { return printNumber; }
            set
            {
                printNumber = value;
                RaiseNotifyPropertyChanged("PrintNumber");
            }
        }

        bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }



        public Product Product { get; set; }

        /// <summary>
        /// Only Restaurant, not Restaurant3, reads attribute4. Every other version starts from
        /// attribute6 and, for shopping mall or the market second version, appends the base unit
        /// name: "Box" and "Bottle" give "Box/Bottle", or just "Bottle" when attribute6 is empty.
        /// </summary>
        public string UnitName {
            get {
                string unitName = "";
                if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
                {
                    if (!string.IsNullOrEmpty(Product.attribute4)) unitName = Product.attribute4;
                }
                else
                {
                    if (!string.IsNullOrEmpty(Product.attribute6)) unitName = Product.attribute6;

                    //第二辅单位没有单位名称，不能用第二辅单位名
                    if (PosClientContext.IndustryVersion == IndustryVersion.ShoppingMall || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Market)
                    {
                        if (!string.IsNullOrEmpty(Product.baseUnitName))
                            unitName = string.IsNullOrEmpty(unitName) ? Product.baseUnitName : unitName + "/" + Product.baseUnitName;
                    }
                }

                return unitName;
            }
        }

        string sellPrice;
        public string SellPrice
        {
            get { return sellPrice; }
            set
            {
                sellPrice = value;
                RaiseNotifyPropertyChanged("SellPrice");
            }
        }
        decimal adjustPrice;
        public decimal AdjustPrice
        {
            get
            {
                return adjustPrice;
            }
            set
            {
                adjustPrice = value;
                RaiseNotifyPropertyChanged("AdjustPrice");
            }
        }

        public decimal? PromotionPrice { get; set; }

        public string PromotionPriceStr
        {
            get
            {
                // A missing promotion shows "-", otherwise two decimals, so 12.5 becomes "12.50";
                // setting PromotionPrice raises no notification for this property.
                return !PromotionPrice.HasValue ? "-" : PromotionPrice.Value.ToString("F2");
            }
        }

        public string PromotionPriceToolTip { get; set; }
        public int UpdateStock { get;set; }


        private bool isGetFocusChangeNum=false;//textbox是否获取到焦点
        public bool IsGetFocusChangeNum
        {
            get
            {
                return isGetFocusChangeNum;
            }
            set
            {
                isGetFocusChangeNum = value;
                RaiseNotifyPropertyChanged("IsGetFocusChangeNum");
            }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color {
            get {
                // Uses the same filter as Name, so empty values and the flags "y" and "n" yield an
                // empty string rather than a color.
                if (!string.IsNullOrEmpty(Product.attribute1) && Product.attribute1 != "y" && Product.attribute1 != "n")
                {
                    return Product.attribute1;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 尺寸
        /// </summary>
        public string Size {
            get {
                // Mirrors Color, applied to attribute2.
                if (!string.IsNullOrEmpty(Product.attribute2) && Product.attribute2 != "y" && Product.attribute2 != "n")
                {
                    return Product.attribute2;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get {
                // Returns attribute6 unfiltered and possibly null, while UnitName treats an empty
                // attribute6 as no unit.
                return Product.attribute6;
            } }

        /// <summary>
        /// 货号
        /// </summary>
        public string CatalogNumber { get { return Product.attribute4; } }

        /// <summary>
        /// 基本单位名称
        /// </summary>
        public string BaseUnitName { get { return Product.baseUnitName; } }

    }
}
