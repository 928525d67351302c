/*
 * Wraps one Product as a row in a label and price-tag batch list, turning its fields into display
 * text: name plus attributes, barcode, unit and a two-decimal price. Product must be set before
 * any of those derived getters are read, since each reads it directly. Only PrintNumber and
 * IsSelected raise change notifications; all other properties are plain.
 */
using PeltaLin.Domain.Objects;
using System.Linq;
using PeltaLin.LabelPriceTagModule;

namespace PosTouch.ViewModels.Print.LabelPriceTag
{
    public class ProductItemViewModel:BaseWinFormViewModel<ProductItemViewModel>
    {
        public long Uid { get; set; }

        private bool isSelected;

        public string Name {
            get {
                string attribute = "";
                System.Collections.Generic.List<string> attrs = new System.Collections.Generic.List<string>();
                // Attributes that are empty or exactly "y" or "n" are skipped, so flag-like values
                // never show; e.g. name "Tee", attribute1 "Red", attribute2 "n" gives "Tee(Red)",
                // and attribute2 "L" instead gives "Tee(Red、L)".
                if(!string.IsNullOrEmpty(this.Product.attribute1)
                    && this.Product.attribute1 != "y"
                    && this.Product.attribute1 != "n")
                {
                    attrs.Add(this.Product.attribute1);
                }
                if (!string.IsNullOrEmpty(this.Product.attribute2)
                    && this.Product.attribute2 != "y"
                    && this.Product.attribute2 != "n") {
                    attrs.Add(this.Product.attribute2);
                }
                if (attrs.Count > 0)
                {
                    attribute = "("+string.Join("、",attrs.ToArray())+")";
                }
                return Product.name+ attribute;
            }
        }

        public string Barcode {
            get {
                return Product.barcode;
            }
        }

        public string CategoryName { get; set; }

        public string BrandName { get; set; }

        /// <summary>
        /// Backing store for PrintNumber; assigning it directly bypasses the change notification.
        /// </summary>
        private int printNumber { get; set; }

        public int PrintNumber
        {
            get
            {
                return printNumber;
            }

            set
            {
                this.printNumber = value;
                // Raised on every set, even when the value is unchanged.
                this.NotifyPropertyChanged(o => o.PrintNumber);
            }
        }

        public LabelPriceTagBatchViewModel ParentModel { get; set; }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                this.NotifyPropertyChanged(o => o.IsSelected);
            }
        }
        /// <summary>
        /// 商品
        /// </summary>
        public Product Product { get; set; }

        public string UnitName {
            get {
                string unit = "";
                // Apparel reads only attribute4; every other version starts from attribute6.
                if(PosClientContext.IndustryVersion == IndustryVersion.Apparel)
                {
                    //服装的单位使用attribute4
                    if (!string.IsNullOrEmpty(Product.attribute4)) {
                        unit = Product.attribute4;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Product.attribute6))
                    {
                        unit = Product.attribute6;
                    }
                    // Under IndustryVersion.箱酒专版 or SecondIndustryVersion.箱酒品牌, baseUnitName is
                    // appended: attribute6 "box" with baseUnitName "bottle" gives "box/bottle",
                    // and an empty attribute6 gives just "bottle".
                    if(PosClientContext.IndustryVersion == IndustryVersion.箱酒专版 || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.箱酒品牌)
                    {
                        if (!string.IsNullOrEmpty(Product.baseUnitName)) {
                            unit = string.IsNullOrEmpty(unit)?Product.baseUnitName:unit+"/"+Product.baseUnitName;
                        }
                    }
                }
                return unit;
            }
        }
        public string SellPrice
        {
            get
            {
                // F2 always gives two decimals in the current culture, e.g. 12.5 becomes "12.50".
                return Product.sellPrice.ToString("F2");
            }
        }

        public int UpdateStock { get; set; }

        public ProductItemViewModel()
        {
        }
    }
}
