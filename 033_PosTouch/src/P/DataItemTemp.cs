/*
 * Holds one receipt line item and supplies its printed values to ticket templates, which find
 * members by the TemplateField placeholder names on them. Several getters query repositories
 * through ObjectsContainer on every read, so derived values such as barcode, quantity and price
 * follow live product, category and user configuration data. Format methods that take
 * TemplateBuildArgs keep running state across rows in the args cache ("ProductNo", "packageUId",
 * "isg") or compare with args.PreviousInstance. For that reason they rely on one args object per
 * build and on items being rendered in ticket order. Clone makes a deep copy by serializing the
 * whole object graph.
 */
using PosCheckout;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.DAL;
using PosTouch.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.P
{
    #region 中餐账单标签、中餐结算账单标签,二者内容一致,但是模板不同
    /// <summary>
    /// Clone serializes this instance with BinaryFormatter, so the class and every object it
    /// references must stay serializable.
    /// </summary>
    [Serializable]
    public class DataItemTemp : IProductItemTemp
    {
        /// <summary>
        /// Explicit interface implementation that exposes ProductUId as the ProductId that
        /// IProductItemTemp consumers read.
        /// </summary>
        long IProductItemTemp.ProductId
        {
            get
            {
                return this.ProductUId;
            }
        }

        /// <summary>
        /// True for items inside a standard package; FormatPackageInfo and
        /// FormatOriginalPriceAmount test StandardPackage directly for the same case.
        /// </summary>
        internal bool IsStandardPackage
        {
            get { return this.StandardPackage != null; }
        }

        public long ProductUId{ get; set; }

        public long OrderItemId { get;  set; }

        /// <summary>
        /// Fetches the product's common attributes from the repository on every read, with no
        /// caching. A missing attribute record gives false, and only isBarcodeScale equal to 1
        /// counts.
        /// </summary>
        public bool IsBarcodeProduct
        {
            get
            {
                var f = ObjectsContainer.GetObject<IProductRepository>().GetProductCommonAttributeByProductUId( this.ProductUId);
                return f?.isBarcodeScale == 1;
            }
        }
        /// <summary>
        /// Only barcode products are checked further. A category whose isCounting is 0, or no
        /// category at all, means the item is weighed. For example, isBarcodeScale 1 with a
        /// category isCounting of 1 gives false, meaning a counted piece.
        /// </summary>
        public bool IsBarcodeWeightProduct
        {
            get
            {
                if (this.IsBarcodeProduct)
                {
                    var cate = ObjectsContainer.GetObject<ICateRepository>().GetCateByProductUId(this.ProductUId);
                    return (cate?.isCounting ?? 0) == 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Raw name as set; the getter below builds the printed form from it.
        /// </summary>
        private string productName;
        [TemplateField("商品名称")]
        [TemplateField("品名")]
        [TemplateField("品项")]
        [TemplateField("品名")]
        public string ProductName {
            // Prefixes the hotpot type and then the takeaway mark. For example, HotpotType "A",
            // name "B" and TakeAwayNum 2 give "【打包】A-B". FormatPromotionFlag searches this
            // composed text.
            get
            {
                string name = this.productName;
                if (!string.IsNullOrEmpty(this.HotpotType))
                {
                    name = string.Format("{0}-{1}", this.HotpotType, this.productName);
                }

                if (this.TakeAwayNum > 0)
                {
                    return "【打包】" + name;
                }

                return name;
            }
            set { productName = value; }
        }

        [TemplateField("导购员", NullText = "无")]
        [TemplateField("导购员姓名", NullText = "无")]
        [TemplateField("商品导购", NullText = "无")]
        public string Guider { get; set; }

        private string barcode;

        [TemplateField("条码")]
        public string Barcode { 
        // In the restaurant industry, a barcode product that has weigh-log serials prints those
        // serials, comma-joined, in place of the stored barcode. GetCategory also passes this
        // getter's result to the barcode lookup.
        get {
                //餐饮电子秤 使用称重码
                if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant && this.IsBarcodeProduct)
                {
                    if (this.TagWeighLogSns?.Any() == true)
                    {
                        return string.Join(",", this.TagWeighLogSns.ToArray());
                    }
                }

                return this.barcode;
            }

            set { this.barcode = value; }
        }

        [TemplateField("去包装重量")]
        public string FormatUnPackingQuantity()
        {
            if (this.ProductPacking != null && this.ProductPacking.Count > 0)
            {
                var quantity = AppConvert.ToString(this.ProductPacking.Sum(t => t.Weight * (t.quantity.GetValueOrDefault())), 1000);
                var productPacking = this.ProductPacking.FirstOrDefault();
                var unit = productPacking == null ? "kg" : GetPackingWeightUnit(productPacking.weightUnit);
                return quantity + unit;
            }
            return null;
        }

        [TemplateField("商品序列号")]
        public string productSn { get; set; }

        public Decimal Price { get; set; }

        [TemplateField("单价", Format = "0.##")]
        public string FormatPrice()
        {
            var userconfigRep = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (this.IsBarcodeWeightProduct && userconfigRep.EqualsValue(UserConfigKeys.CodeWeigh_canNotPrint_Price, "1"))
            {
                return "";
            }
            return this.Price.ToString("0.##");
        }

        [TemplateField("折后价", FormatterType = typeof(AppConvertFormatter))]
        public Decimal PromotionPrice { get; set; }

        public Decimal NonCouponDiscountMoney { get; set; }

        [TemplateField("会员价")]
        public Decimal CustomerPrice { get; set; }

        [TemplateField("批发模式下商品原价", NullText = "0")]
        public decimal? OriginalPriceInWholeSale { get; set; }

        [TemplateField("生产日期", Format = "yyyy-MM-dd")]
        public DateTime? productionDate { get; set; }

        [TemplateField("保质期")]
        public long? shelfLife { get; set; }

        /// <summary>
        /// Raw quantity; the Quantity property below is the printed value derived from it.
        /// </summary>
        public decimal? Qty { get; set; }

        [TemplateField("数量", Format = "0.###")]
        public decimal? Quantity {
            get {
                decimal realQty = 1;
                //称重的是1
                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.ScanWeighItemCntEqual1, "1") && this.IsBarcodeWeightProduct)
                {
                    if (this.TagWeighLogSns?.Any() == true)
                    {
                        return realQty;
                    }
                }

                if (Qty.HasValue)
                {
                    return Qty.GetValueOrDefault();
                }

                return null;
            }
        }

        [TemplateField("单位")]
        public string UnitName { get; set; }

        [TemplateField("小计")]
        public string Amount { get; set; }

        [TemplateField("口味")]
        public string Tag { get; set; }

        public IEnumerable<ProductAttribute> ProductAttributes{ get; set; }

        public string Remark { get; set; }

        [TemplateField("规格")]
        [TemplateField("商品规格")]
        public string Specs { get; set; }

        /// <summary>
        /// A value of 0 means the category is unknown; GetCategory may fill it in from the barcode.
        /// </summary>
        public long CategoryUId { get; set; }
        public string CategoryName { get; set; }
        public long CategoryOrder { get; set; }


        [TemplateField("税后单价",Format ="f2",NullText ="0.00")]
        public decimal? SellPriceWithoutTax { get; set; }
        [TemplateField("税费", Format = "f2", NullText = "0.00")]
        public decimal? TaxFee { get; set; }

        [TemplateField("序号")]
        public string FormatNo(TemplateBuildArgs args)
        {
            if (string.IsNullOrEmpty(PackageUid))
            {
                int no = args.GetCacheValue("ProductNo", 0);
                no = no + 1;
                args.SetCacheValue("ProductNo", no);
                return no.ToString();
            }
            return string.Empty;
        }

        public string PackageUid { get; set; }
        public string OriginalPriceAmount { get; set; }

        public TicketItemPackage Package { get; set; }

        //标准套餐
        public TicketItemStandardPackage StandardPackage { get; set; }

        /// <summary>
        /// Key of the combo group in CURRENTCOMBOGROPRODUCT and in the ticket's socket package
        /// items. Values of 0 or less are treated as not grouped.
        /// </summary>
        public long GroupUId { get; set; }
        public string ProductAttributeOriginalPrices { get; set; }

        /// <summary>
        /// 单品备注
        /// </summary>
        [TemplateField("备注")]
        [TemplateField("单品备注")]
        public string ItemRemark { get; set; }

        /// <summary>
        /// 是否是宠物诊疗
        /// </summary>
        public bool IsPetDiagnosisOrderItem { get; set; }
        /// <summary>
        /// 商品含税单价
        /// </summary>
        [TemplateField("含税单价", Format = "f2", NullText = "0.00")]
        public decimal? TotalOriginalPriceWithTax { get; set; }
        /// <summary>
        /// 不含税单价
        /// </summary>
        [TemplateField("不含税单价", Format = "f2", NullText = "0.00")]
        public decimal? TotalOriginalPriceWithoutTax { get; set; }
        /// <summary>
        /// 商品税费
        /// </summary>
        [TemplateField("商品税费", Format = "f2", NullText = "0.00")]
        public decimal? TotalTaxPrice { get; set; }
        /// <summary>
        /// 称重码
        /// </summary>
        [TemplateField("称重码")]
        public string TagWeighLogSnsString
        {
            // Unlike Barcode, this does not depend on the industry and gives "" instead of the
            // stored barcode when there are no serials.
            get
            {
                if (this.IsBarcodeWeightProduct && this.TagWeighLogSns?.Any() == true)
                {
                    return string.Join(",", this.TagWeighLogSns.ToArray());
                }
                return "";
            }
        }

        public List<ProductBatchCost> BatchCosts { get; set; }
        /// <summary>
        /// 称重码
        /// </summary>
        public List<string> TagWeighLogSns { get; set; }

        public List<ProductPackageOption> ProductPacking { get; set; }
        //购物车ID
        public string CartId{ get; set; }
        //打包
        public decimal TakeAwayNum { get; set; }
        public Pocket PocketDetail { get; set; }

        /// <summary>
        /// 用于小票上显示优惠明细
        /// </summary>
        public List<TicketItemDiscountDetail> DiscountDetails{ get; set; }

        /// <summary>
        /// 检查并从后台下载用户本地化信息的缓存--方便画小票时调用
        /// </summary>
        /// <param name="args"></param>
        private void CheckUserLocalizationCache(TemplateBuildArgs args, UserLocalizationType userLocalizationType)
        {
            IEnumerable<DataItemTemp> datas = args.CurrentCollection as IEnumerable<DataItemTemp>;
            if (datas == null||datas.Count()==0)
            {
                return;
            }
            switch (userLocalizationType)
            {
                case UserLocalizationType.ProductName:
                case UserLocalizationType.ProductSpec:
                    // Names and specs are both keyed by product uid, so they share one id set.
                    args.CheckUserLocalizationCache(datas.Select(T => T.ProductUId));
                    break;
                case UserLocalizationType.ProductAttributeName:
                    // Attribute localizations are keyed by attribute uid; duplicates across items
                    // are dropped before the request.
                    List<long> tasteUids = new List<long>();
                    foreach (var data in datas)
                    {
                        if (data.ProductAttributes != null && data.ProductAttributes.Count() != 0)
                        {
                            foreach (var pa in data.ProductAttributes)
                            {
                                if(!tasteUids.Contains(pa.uid))
                                    tasteUids.Add(pa.uid);
                            }
                        }
                    }
                    // Makes no cache request when no item has attributes.
                    if (tasteUids.Count > 0)
                    {
                        args.CheckUserLocalizationCache(tasteUids);
                    }
                    break;
            }
        }
        [TemplateField("商品名称-TR")]
        [TemplateField("品名-TR")]
        [TemplateField("品项-TR")]
        [TemplateField("品名-TR")]
        public string FormatProductNameForUserLocalization(TemplateBuildArgs args)
        {
            CheckUserLocalizationCache(args, UserLocalizationType.ProductName);
            return args.GetUserLocalization(this.ProductUId, UserLocalizationType.ProductName);
        }
        [TemplateField("规格-TR")]
        [TemplateField("商品规格-TR")]
        public string FormatProductSpecForUserLocalization(TemplateBuildArgs args)
        {
            CheckUserLocalizationCache(args, UserLocalizationType.ProductSpec);
            return args.GetUserLocalization(this.ProductUId, UserLocalizationType.ProductSpec);
        }
        [TemplateField("口味-TR")]
        public string FormatTagForUserLocalization(TemplateBuildArgs args)
        {
            // Returns empty without touching the cache when there are no attributes. Otherwise it
            // joins the localized attribute names with "/", so two attributes print as "X/Y".
            if (this.ProductAttributes == null||this.ProductAttributes.Count()==0)
            {
                return string.Empty;
            }
            CheckUserLocalizationCache(args, UserLocalizationType.ProductAttributeName);
            return string.Join("/", this.ProductAttributes.Select(T=> args.GetUserLocalization(T.uid, UserLocalizationType.ProductAttributeName)));
        }
        /// <summary>
        /// 火锅分类
        /// </summary>
        public string HotpotType { get; set; }

        /// <summary>
        /// An item with no category uid but with a barcode is resolved by barcode, and the uid it
        /// finds is written back to the item. Later calls and category comparisons then use that
        /// uid. If that lookup fails, CategoryUId stays 0 and null is returned.
        /// </summary>
        private Category GetCategory(TemplateBuildArgs args)
        {
            //来自扫码点餐的商品，没有CategoryUId,需要取商品的CategoryUId后取分类
            if (this.CategoryUId==0 && !string.IsNullOrEmpty(this.Barcode))
            {
                var category = args.GetCategoryByBarcode(this.Barcode);
                if (category != null)
                {
                    this.CategoryUId = category.uid;
                }
                return category;
            }
            else if (this.CategoryUId != 0)
            {
                return args.GetCategoryByUId(this.CategoryUId);
            }
            return null;
        }

        [TemplateField("口袋信息")]
        public string FormatPocketInfo(TemplateBuildArgs args)
        {
            return PackageModel.FormatPocketTitle(args, this.PocketDetail?.PocketName);
        }

        [TemplateField("套餐信息")]
        public string FormatPackageInfo(TemplateBuildArgs args)
        {
            bool isg = args.GetCacheValue("isg", false);
            string packageUId = args.GetCacheValue<string>("packageUId");
            string retVal = string.Empty;

            if (this.StandardPackage != null)
            {
                // Standard packages compare GroupBatchUId with the cached value, so three
                // consecutive rows of one batch print the header once.
                if (packageUId != this.StandardPackage.GroupBatchUId.ToString())
                {
                    args.SetCacheValue("packageUId", this.StandardPackage.GroupBatchUId.ToString());
                    retVal += $"* {StandardPackage.Name}(套餐价：{StandardPackage.Price.ToString("N2")??"未设置"})×{StandardPackage.Qty}";
                }
            }
            else
            {
                // Headed when the item is not yet inside a group, or when it belongs to a package
                // other than the cached one.
                if (!string.IsNullOrEmpty(this.PackageUid) && (!isg || packageUId != this.PackageUid))
                {
                    // The direct cast requires the parent instance to be a TicketTemp.
                    var ticket = (TicketTemp)args.ParentInstance;
                    // The global combo table is tried first; the ticket's socket-order package
                    // items are the fallback.
                    if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(this.GroupUId))
                    {
                        args.SetCacheValue("packageUId", this.PackageUid);
                        var pkg = GlobalProperty.CURRENTCOMBOGROPRODUCT[this.GroupUId];
                        // The item's own package price wins over the combo's sellPrice. In retail,
                        // attribute totals are added, so 30 plus 2 gives 32.
                        var sellprice = this.Package?.SellPrice ?? pkg.sellPrice;
                        if (this.Package != null && this.Package.TicketItemPackageExtend != null && PosClientContext.IndustryVersion == IndustryVersion.Retail)
                        {
                            sellprice += this.Package.TicketItemPackageExtend.ProductAttributesTotalAmount;
                        }
                        // A missing package quantity prints as 1, formatted as "0.##".
                        retVal += $"* {pkg.name}(套餐价：{sellprice}) ×{(this.Package?.Qty ?? 1).ToString("0.##")}";
                        args.SetCacheValue("isg", true);
                    }
                    else if (ticket.SocketOrderPackageItems != null && ticket.SocketOrderPackageItems.Any(T => T.PackageComboGroupUid == this.GroupUId))

                    {
                        var pkg = ticket.SocketOrderPackageItems.FirstOrDefault(T => T.PackageComboGroupUid == this.GroupUId);
                        if (pkg != null)
                        {
                            args.SetCacheValue("packageUId", this.PackageUid);
                            retVal += $"* {pkg.ProductName}(套餐价：{pkg.ProductPrice}) ×{(pkg.ProductQuantity ?? 1).ToString("0.##")}";
                            args.SetCacheValue("isg", true);
                        }
                    }
                }
                else
                {
                    // An ungrouped item that follows a group clears both cache values, so the next
                    // package starts fresh.
                    if (isg && this.GroupUId <= 0)
                    {
                        args.SetCacheValue("packageUId", string.Empty);
                        args.SetCacheValue("isg", false);
                    }
                }
            }
            if (retVal != string.Empty)
            {
                return retVal;
            }
            return null;
        }

        public bool IsRefund { get; set; }

        /// <summary>
        /// 符合品类账单标签
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("品类", LineVisible= typeof(LineVisibleForCheckCategory))]
        [TemplateField("categoryamount", LineVisible = typeof(LineVisibleForCheckCategory))]
        public string FormatCategoryName(TemplateBuildArgs args)
        {
             // The previous row is used to print the category header only when the category
             // changes, so items must be ordered by category to get one header each.
             var prev = args.PreviousInstance as DataItemTemp;
            // CategoryUId is already positive here, so GetCategory resolves by uid.
            if (this.GroupUId <= 0 && this.CategoryUId > 0 )
            {
                if (prev == null || prev.CategoryUId != this.CategoryUId )
                {
                    var ticket = (args.ParentInstance as TicketTemp);
                    var category = this.GetCategory(args);
                    if (category != null)
                    {
                        decimal amt=0;
                        //打印区分退单、销售的小票
                        if (ticket != null)
                        {
                            //退单小票
                            if (this.IsRefund)
                            {
                                // Refund rows total the ticket's refund items in this category;
                                // sale rows total its ticket items. The output looks like ">>name
                                // 小计:25".
                                amt = ticket.RefundItems.Where(T => T.CategoryUId == this.CategoryUId).Sum(T => Convert.ToDecimal(T.GetAmount()));
                            }
                            else
                            {
                                //销售小票
                                amt = ticket.TicketItems.Where(T => T.CategoryUId == this.CategoryUId).Sum(T => Convert.ToDecimal(T.GetAmount()));
                            }
                        }
                        return ">>" + category.name + "  小计:" + amt;
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 显示品类数量合计
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("品类数量")]
        [TemplateField("categorynumber")]
        public string FormatCategoryQty(TemplateBuildArgs args)
        {
            // Unlike FormatCategoryName, this has no previous-row or group check, so it prints on
            // every row whose category resolves. It sums ticket items only.
            var ticket = (args.ParentInstance as TicketTemp);
            var category = this.GetCategory(args);
            if (category != null )
            {
                decimal qty = 0;
                if (ticket != null)
                {
                    qty = ticket.TicketItems.Where(T => T.CategoryUId == this.CategoryUId).Sum(T => Convert.ToDecimal(T.Qty));
                }
               return "  Qty:" + qty;
            }
            return string.Empty;
        }
        [TemplateField("批次号")]
        public string FormatBatchCosts()
        {
            if (BatchCosts?.Any() == true)
            {
                return string.Join(",", BatchCosts.Select(o => o.batchNo + "*" + (int)o.cost).ToArray());
            }
            else
            {
                return string.Empty;
            }

        }
        [TemplateField("品牌")]
        public string FormatBrand()
        {
            var brand = ProductCommonAttributeService.GetBrandByProductUId(this.ProductUId);
            if (!string.IsNullOrEmpty(brand))
            {
                return brand;
            }
            return string.Empty;
        }
        [TemplateField("颜色尺码")]
        public string FormatColorSize()
        {
            // The slash is always present, so a colour with no size prints as "Red/".
            return FormatColor()+"/"+ FormatSize();
        }
        [TemplateField("颜色")]
        public string FormatColor()
        {
            if (this.AttributeXs != null)
            {
                string att = "";
                this.AttributeXs.TryGetValue(1, out att);
                if (att != "y" && att != "n")
                    return att;
            }
            return string.Empty;
        }
        [TemplateField("尺码")]
        public string FormatSize()
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Immediacy || PosClientContext.IndustryVersion == IndustryVersion.LifeService)
            {
                if (this.AttributeXs != null)
                {
                    string att = "";
                    this.AttributeXs.TryGetValue(2, out att);
                    if (att != "y" && att != "n")
                        return att;
                }
            }

            return string.Empty;
        }
        [TemplateField("导购员编号")]
        public string FormatGuiderNumber()
        {
            return string.Empty;
        }
        [TemplateField("会员价小计")]
        public string FormatCustomerTotal(TemplateBuildArgs args)
        {
            var ticket = args.ParentInstance as TicketTemp;
            if (this.CustomerPrice > 0 && ticket != null && ticket.Customer != null && ticket.Customer.UId > 0)
            {
                return AppConvert.ToString(this.CustomerPrice*(Convert.ToDecimal(this.Qty)));
            }
            return AppConvert.ToString(this.Price * (Convert.ToDecimal(this.Qty)));
        }
        [TemplateField("折扣")]
        public string FormatPromotion()
        {
            if (this.Price != 0)
            {
                return AppConvert.ToString((this.PromotionPrice / this.Price * 100)) + "%";
            }
            else
            {
                return "**";
            }

        }
        [TemplateField("商品原价小计")]
        [TemplateField("原价小计")]
        public string FormatOriginalPriceAmount()
        {
            if (this.GroupUId <= 0 && this.StandardPackage == null)
            {
                return this.OriginalPriceAmount;
            }
            return "";
        }
        [TemplateField("货号")]
        public string FormatProductNo()
        {
            if(!AttributeXs.ContainsKey(4))
            {
                return string.Empty;
            }
            return this.AttributeXs[4];
        }

        /// <summary>
        /// 下单序号
        /// </summary>
        [TemplateField("下单序号")]
        public int? Index { get; set; }
        [TemplateField("品名折扣前缀")]
        public string FormatPromotionFlag()
        {
            if(PromotionPrice!=Price)
            {
                //排除赠送的商品
                if(DiscountDetails?.Any(o=>o.discountType!="ITEM_MANUAL_GIFT")==true && !ProductName.Contains("【赠】"))
                    return "折";
            }
            return "";
        }

        /// <summary>
        /// Code 1 maps to kg and code 2 to 斤; any other value, null included, falls back to kg.
        /// </summary>
        private string GetPackingWeightUnit(int? type)
        {
            var unit = string.Empty;
            switch (type)
            {
                case 1:
                    unit = "kg"; break;
                case 2:
                    unit = "斤"; break;
                default:
                    unit = "kg"; break;
            }
            return unit;
        }

        

       

        /// <summary>
        /// Round-trips the whole object graph through BinaryFormatter with a Clone streaming
        /// context, so the copy shares no references with the source. Repository-backed getters
        /// still compute their values when they are read on the copy.
        /// </summary>
        internal DataItemTemp Clone()
        {
            object result = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone));
            using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
            {
                formatter.Serialize(memory, this);
                memory.Position = 0;
               result= formatter.Deserialize(memory);
                memory.Close();
            }
            return result as DataItemTemp;
        }

        /// <summary>
        /// Starts empty. Keys 1, 2 and 4 are read by FormatColor, FormatSize and FormatProductNo.
        /// </summary>
        public Dictionary<int, string> AttributeXs { get; set; } = new Dictionary<int, string>();
    }

    #endregion
}
