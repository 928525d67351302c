/*
 * Holds the values decoded from one scanned barcode and turns them into a quantity or weight, a
 * unit price and a subtotal for the product it maps to. SetBarcodeMapProducts should run first: it
 * stores the candidate products and picks UseProduct only when the match is unambiguous.
 * GetWeightOrQuantity and GetSubtotal return fixed values while UseProduct is null. Whenever a
 * product is chosen and WeightOrQuantity is positive, the weight-mode quantity, the sale price and
 * the subtotal pass that reading through GetWeightOrQuantityEx, which in the Fresh industry
 * rescales it into the product's base unit using repository lookups and a user config switch.
 * WeightBarcodePartialInfo describes one fixed-position segment of a scale barcode format,
 * computed from a format string, and cuts that segment out of real barcodes as text, a checked
 * flag or a scaled number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    public partial class BarcodeInfo
    {
        public string Flag { get; set; }

        public string InputBarcodeText { get; set; }

        public string Barcode { get; set; }

        /// <summary>
        /// Total money read from the barcode; when set it is returned directly as the subtotal, and
        /// for weight barcodes without a weight it is divided by the unit price to recover the
        /// weight.
        /// </summary>
        public decimal? Amount { get; set; }

        /// <summary>
        /// Unit price read from the barcode; when non-null it wins over the product's sellPrice in
        /// GetSalePrice and GetSubtotal, while GetWeightOrQuantity uses it only when it is above
        /// zero.
        /// </summary>
        public decimal? Price { get; set; }

        /// <summary>
        /// Raw weight or quantity from the barcode before any unit conversion; zero or less means
        /// the barcode carried none, and the methods below then derive it or skip it.
        /// </summary>
        public decimal WeightOrQuantity { get; set; }

        public string CheckNumber
        {
            get;
            set;
        }

        public BarcodeMode BarcodeMode
        {
            get;
            set;

        }

        /// <summary>
        /// Candidate products the barcode matched; it is assigned only by SetBarcodeMapProducts and
        /// is null when no products were passed.
        /// </summary>
        public IEnumerable<Product> Products { get; private set; }

        public PromotionComboGroup UsePromotionComboGroup { get; set; }

        public string UseUniqueCode { get; set; }

        /// <summary>
        /// Product chosen for this barcode; every calculation below depends on whether it is set.
        /// </summary>
        public Product UseProduct { get; set; }

        /// <summary>
        /// The cast on null picks the Func&lt;Product, int, bool&gt; overload, since a bare null
        /// would match both filter types and the call would not compile.
        /// </summary>
        public void SetBarcodeMapProducts(IEnumerable<Product> products)
        {
            SetBarcodeMapProducts(products, (Func<Product, int, bool>)null);
        }

        /// <summary>
        /// Adapts a filter that looks only at the product into the count-aware form by ignoring the
        /// count; a null filter stays null.
        /// </summary>
        public void SetBarcodeMapProducts(IEnumerable<Product> products, Func<Product, bool> filter = null)
        {
            SetBarcodeMapProducts(products, filter == null ? null : (Func<Product, int, bool>)((p, count) => filter(p)));
        }

        /// <summary>
        /// The filter is called with each product and the total candidate count, so it can decide
        /// differently when there is only one candidate. With a filter, UseProduct is set only if
        /// exactly one product passes; without one, only if the list holds a single product.
        /// Example: three candidates where the filter accepts two leaves UseProduct as it was.
        /// </summary>
        public void SetBarcodeMapProducts(IEnumerable<Product> products, Func<Product, int, bool> filter)
        {
            // Null or empty input clears both the candidate list and the chosen product.
            if (products == null || !products.Any())
            {
                Products = null;
                UseProduct = null;
            }
            else
            {
                // Counted once so the filter receives the same total for every product.
                var pCount = products.Count();
                Products = products;
                if (filter != null)
                {
                    var filterProducts = products.Where(o => filter(o, pCount)).ToList();
                    if (filterProducts.Count == 1)
                    {
                        UseProduct = filterProducts.FirstOrDefault();
                    }
                }
                else if (pCount == 1)
                {
                    UseProduct = products.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 根据该条码信息获取数量（重量）
        /// </summary>
        /// <returns></returns>
        public decimal GetWeightOrQuantity()
        {
            // With no chosen product the quantity defaults to 1.
            if (UseProduct == null)
                return 1;

            // 称重商品条码
            if (this.BarcodeMode == BarcodeMode.WeightProductBarcode)
            {
                // A weight barcode that carried a weight returns it after unit conversion; one
                // that carried only a total derives the weight as Amount divided by the unit
                // price, using the barcode Price when above zero and the product's sellPrice
                // otherwise. Example: Amount 15.54 at price 7.77 gives 2. A zero price or a
                // missing Amount gives 0.
                if (WeightOrQuantity > 0)
                {
                    return GetWeightOrQuantityEx();
                }
                else
                {
                    var sellPrice = UseProduct.sellPrice;

                    if (Price != null && Price > 0)
                    {
                        sellPrice = Price.Value;
                    }

                    if (sellPrice > 0 && Amount.HasValue)
                    {
                        return Amount.Value / sellPrice;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            else
            {
                // The negated condition is true when the industry is Fresh or Catering, when the
                // second industry is ChineseBaking, or when IsChineseFood is set; only then is the
                // product checked in the repository, and a weighed product yields 0 instead of 1.
                // Every other case returns 1.
                if (!(PosClientContext.IndustryVersion != IndustryVersion.Fresh && PosClientContext.SecondIndustryVersion != SecondIndustryVersion.ChineseBaking && PosClientContext.IndustryVersion != IndustryVersion.Catering) || PosClientContext.IsChineseFood)
                {
                    var productRepo = ObjectsContainer.GetObject<IProductRepository>();

                    // 是否称重商品
                    if (productRepo.IsWeighProduct(UseProduct.uId))
                        return 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// 获取实际数量（重量）
        /// 对于生鲜行业进行斤、克、kg、磅换算
        /// t_mproduct.baseUnitName 基本单位（克，500g）
        /// </summary>
        /// <returns></returns>
        private decimal GetWeightOrQuantityEx()
        {
            // Outside the Fresh industry the scanned value is returned unchanged.
            if (PosClientContext.IndustryVersion != IndustryVersion.Fresh)
                return WeightOrQuantity;

            var proWeight = WeightOrQuantity;
            var configRepo = ObjectsContainer.GetObject<IUserConfigRepository>();
            var productRepo = ObjectsContainer.GetObject<IProductRepository>();
            var cateRepo = ObjectsContainer.GetObject<ICateRepository>();
            // Conversion happens only when the product has a base unit name, its common attributes
            // mark isBarcodeScale as 1, and its category is not counting; a missing category or a
            // null isCounting converts to false through Convert.ToBoolean and so allows
            // conversion. If any check fails the raw value is returned.
            var attr = productRepo.GetProductCommonAttributeByProductUId(UseProduct.uId);
            // 判断baseUnitName是否为空及isBarcodeScale是否为1
            // 并且tProductCate.iscounting为0
            if (!string.IsNullOrEmpty(UseProduct.baseUnitName) &&
                (attr != null && attr.isBarcodeScale == 1) &&
                (!Convert.ToBoolean((cateRepo.GetCateByProductUId(UseProduct.uId)?.isCounting))))
            {
                // A config value of "0", also the default when unset, treats the reading as
                // kilograms; any other value treats it as 500 g units. Example: a reading of 0.75
                // becomes 750 for a "g" product under "0", and a reading of 1.5 becomes 750 under
                // any other setting.
                var intConfig = configRepo.GetValue(UserConfigKeys.BarcodeScaleTransferUnit, "0");
                if (intConfig.Equals("0"))
                {
                    // The base unit name is lowercased before matching the unit labels; an
                    // unrecognised name leaves the value as is, the same as kilograms.
                    switch (UseProduct.baseUnitName.ToLower())
                    {
                        case "克":
                        case "g":
                            proWeight = proWeight * 1000;
                            break;
                        case "斤":
                        case "500g":
                            proWeight = proWeight * 2;
                            break;
                        case "两":
                        case "50g":
                            proWeight = proWeight * 20;
                            break;
                        case "磅":
                        case "lb":
                            proWeight = proWeight * 2.2046M;
                            break;
                        case "千克":
                        case "公斤":
                        case "kg":
                        default:
                            break;
                    }
                }
                else
                {
                    // Same unit table with the reading taken in 500 g units: kilograms halve it,
                    // so 3 becomes 1.5, and unrecognised names leave it unchanged.
                    switch (UseProduct.baseUnitName.ToLower())
                    {
                        case "克":
                        case "g":
                            proWeight = proWeight * 500;
                            break;
                        case "千克":
                        case "公斤":
                        case "kg":
                            proWeight = proWeight / 2;
                            break;
                        case "两":
                        case "50g":
                            proWeight = proWeight * 10;
                            break;
                        case "磅":
                        case "lb":
                            proWeight = proWeight * 1.1023M;
                            break;
                        case "斤":
                        case "500g":
                        default:
                            break;
                    }
                }
            }
            return proWeight;
        }

        /// <summary>
        /// An explicit barcode Price is returned as is. Otherwise the price is Amount divided by
        /// the weight, converted through GetWeightOrQuantityEx when a product is chosen and raw
        /// otherwise; Amount 15 over a weight of 1.5 gives 10. Without an Amount or a positive
        /// weight the result is null.
        /// </summary>
        public decimal? GetSalePrice()
        {
            if (Price != null)
            {
                return Price.Value;
            }
            else if (Amount != null && WeightOrQuantity > 0)
            {
                return Amount.Value / (UseProduct == null ? WeightOrQuantity : GetWeightOrQuantityEx());
            }
            else
                return null;
        }

        /// <summary>
        /// 获取该条码小计
        /// </summary>
        /// <returns></returns>
        public decimal GetSubtotal()
        {
            // A barcode Amount is the subtotal as is; otherwise it is the unit price (barcode
            // Price, else sellPrice) times the converted weight, such as 7.77 × 2 = 15.54. With no
            // Amount and no positive weight the subtotal is 0.
            if (UseProduct == null)
                return 0;

            if (Amount != null)
                return Amount.Value;

            var price = Price == null ? UseProduct.sellPrice : Price.Value;
            if (WeightOrQuantity > 0)
                return price * GetWeightOrQuantityEx();

            return 0;
        }
    }

    /// <summary>
    /// Describes one segment of a scale barcode by start Index and Length, with a Precision factor
    /// and optional accepted Flags; the static Parse methods set the internal Index, Length and
    /// Precision from a format string.
    /// </summary>
    public class WeightBarcodePartialInfo
    {
        /// <summary>
        /// 当前占位解析出的数字换算到重量对应的系数
        /// 如条码"23400102##.##"金额，对应占位有两个小数点后两位。金额占位解析出的数字"15542"是对应金额15.54元，对应的“重量”为金额占位中的“元”的单位。系数Precision=0.01
        /// 如条码"21400102001111012345" 可能是金额占应占位是毫元，系数Precision=0.001
        /// 如条码“21400102001.1112345" 可能是数量，对应占位，此时系数为1
        /// 
        /// 对重量占位，系数无意义。
        /// </summary>
        public decimal Precision { get; internal set; }

        /// <summary>
        /// 当前条码内容中，重量占位的位置。
        /// </summary>
        public int Index { get; internal set; }

        /// <summary>
        /// 当前条码内容中，重量占位的长度。
        /// </summary>
        public int Length { get; internal set; }

        /// <summary>
        /// 商家指定生成的条码具有不同的标识。
        /// </summary>
        public IEnumerable<string> Flags { get; set; }

        /// <summary>
        /// 尝试提取“占位”。
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool TrySubstring(string barcode, out string result)
        {
            // Fails when Index is negative, Length is 0, or the barcode is too short to hold the
            // whole segment, leaving result empty. Any exception, such as from a null barcode,
            // also returns false. Example: Index 8 and Length 4 on a 12-character barcode read
            // characters 8 to 11.
            result = string.Empty;
            try
            {
                if (Index < 0 || Length == 0)
                {
                    return false;
                }
                if (barcode.Length >= Index + Length)
                {
                    result = barcode.Substring(Index, Length);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 检测当前条码中 商品标识 是否有效
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public bool CheckFlag(string barcode, out string flag)
        {
            // The extracted text is returned in flag even when it is not accepted; a null Flags
            // list rejects every barcode.
            if (!TrySubstring(barcode, out flag))
                return false;

            if (Flags != null && Flags.Contains(flag))
                return true;

            return false;
        }

        /// <summary>
        /// 获取当前条码该部分占位的数字。
        /// </summary>
        /// <returns></returns>
        public bool TryParseNumber(string barcode, out decimal num)
        {
            num = default(decimal);

            string strNum;
            if (!TrySubstring(barcode, out strNum))
                return false;

            // The digits are parsed and multiplied by Precision, so "1554" with Precision 0.01
            // gives 15.54; text that does not parse returns false with num left at 0.
            if (decimal.TryParse(strNum, out num))
            {
                // 换算到重量/金额等。
                num = num * Precision;
                return true;
            }

            return false;
        }

        public static WeightBarcodePartialInfo ParseFlagPartial(string scaleBarcodeFormatString, IEnumerable<string> flags, params char[] barcodeCharKeys)
        {
            // Flags stays unset only when the format holds none of the key characters and null is
            // returned.
            var info = ParsePartial(scaleBarcodeFormatString, barcodeCharKeys);
            if (info != null)
            {
                info.Flags = flags;
            }
            return info;
        }

        public static WeightBarcodePartialInfo ParsePartial(string scaleBarcodeFormatString, params char[] barcodeCharKeys)
        {
            // 去掉格式字符串中包含的小数部分。
            var temp = scaleBarcodeFormatString.Replace(".", "");

            // Dots are removed first so Index and Length count digit positions in a real barcode,
            // which has no dot. Index is the first key character and Length spans to the last one,
            // so anything between them counts as part of the segment. Example: "23400102##.##"
            // with key '#' becomes "23400102####", giving Index 8 and Length 4.
            var index = temp.IndexOfAny(barcodeCharKeys);
            var end = temp.LastIndexOfAny(barcodeCharKeys);
            if (index >= 0 && end > 0)
            {
                WeightBarcodePartialInfo p = new WeightBarcodePartialInfo();
                p.Index = index;
                p.Length = end - index + 1;
                return p;
            }
            return null;
        }

        /// <summary>
        /// 根据称重条码格式字符串，提取该部分金额/重量占位的索引和长度，并计算该占位换算为“重量”的换算系数。
        /// </summary>
        /// <param name="scaleBarcodeFormatString"></param>
        /// <param name="barcodeCharKeys"></param>
        /// <returns></returns>
        public static WeightBarcodePartialInfo ParsePartial(string scaleBarcodeFormatString, decimal defaultPrecision, params char[] barcodeCharKeys)
        {
            // Precision starts at defaultPrecision and is replaced only when a dot lies inside the
            // segment in the original format string.
            var p = ParsePartial(scaleBarcodeFormatString, barcodeCharKeys);

            if (p != null && p.Length > 0 && p.Index >= 0)
            {
                p.Precision = defaultPrecision;

                var index = scaleBarcodeFormatString.IndexOfAny(barcodeCharKeys);
                if (index < 0)
                    return p;
                // The dot is searched from the first key character over at most Length + 1
                // characters, the segment plus one dot, clipped to the end of the string.
                var pindex = scaleBarcodeFormatString.IndexOf('.', index, Math.Min(p.Length + 1, scaleBarcodeFormatString.Length - index));
                if (pindex < 0)
                    return p;

                // exp is the number of digits after the dot, and Precision is 0.1 to that power.
                // Example: "23400102##.##" gives index 8, Length 4 and the dot at 10, so exp = 4 −
                // 10 + 8 = 2 and Precision is 0.01.
                var exp = p.Length - pindex + index;
                p.Precision = (decimal)Math.Pow(0.1, exp);
            }
            return p;
        }
    }
}
