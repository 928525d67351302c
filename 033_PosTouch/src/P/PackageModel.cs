/*
 * Print models and a filter for ticket items that belong to packages. PackageModel exposes
 * template fields through abstract getters, and its two subclasses wrap either a TicketItemPackage
 * or a TicketItemStandardPackage together with an optional cart name. TicketItemElementFilter uses
 * the cached lists of PackageElementFilter: a packaged item gets the package rows and the package
 * group name. In summary-only mode it also swaps the item for a package model once per package,
 * tracking which packages are done in the build args cache. FormatNo and FormatPocketTitle also
 * keep state in that cache, so their output depends on the order in which rows are evaluated
 * within one build.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    abstract class PackageModel
    {
        #region Template Field

        /// <summary>
        /// One property is bound to three template field names.
        /// </summary>
        [TemplateField("商品名称"), TemplateField("品项"), TemplateField("品名")]
        public string Name { get { return GetName(); } }

        [TemplateField("数量", Format="0.###")]
        public decimal? Qty { get { return GetQty(); } }

        [TemplateField("小计", Format="0.##")]
        public decimal? TotalPrice { get { return GetTotalPrice(); } }

        [TemplateField("单价", Format="0.##")]
        public decimal? ItemPrice { get { return GetItemPrice(); } }

        /// <summary>
        /// Equals the total price unless a subclass overrides GetPromotionPrice, which neither
        /// subclass here does.
        /// </summary>
        [TemplateField("折后价", Format = "0.##")]
        public decimal? PromotionPrice { get { return GetPromotionPrice(); } }

        /// <summary>
        /// Keeps a counter in the build args under "ProductNo". The first call reads the default 0
        /// and returns "1", and every later call adds one, so evaluating this field twice for the
        /// same row skips a number.
        /// </summary>
        [TemplateField("序号")]
        public string FormatNo(TemplateBuildArgs args)
        {
            int no = args.GetCacheValue<int>("ProductNo", 0);

            no++;

            args.SetCacheValue("ProductNo", no);

            return no.ToString();
        }

        /// <summary>
        /// Prints "* name" only when the cart name differs from the last one cached. Carts A, A, B
        /// give "* A", null, "* B". An empty cart name clears the cache, so A, (none), A give "*
        /// A", null, "* A".
        /// </summary>
        public static string FormatPocketTitle(TemplateBuildArgs args, string cartName)
        {
            string currentCartName = args.GetCacheValue<string>("PocketCartName");

            if (!string.IsNullOrEmpty(cartName))
            {
                if (currentCartName != cartName)
                {
                    args.SetCacheValue("PocketCartName", cartName);
                    return "* " + cartName; // 口袋名称
                }
                return null;
            }
            else if (!string.IsNullOrEmpty(currentCartName))
            {
                args.RemoveCacheValue("PocketCartName");
            }
            return null;
        }

        [TemplateField("口袋信息")]
        public string FormatPocketInfo(TemplateBuildArgs args)
        {
            return FormatPocketTitle(args, GetCartName());
        }

        #endregion

        protected abstract string GetName();
        protected abstract decimal? GetQty();
        protected abstract decimal? GetTotalPrice();
        protected abstract decimal? GetItemPrice();
        /// <summary>
        /// The null default means a model that does not override this never prints a pocket title.
        /// </summary>
        protected virtual string GetCartName() { return null; }
        protected virtual decimal? GetPromotionPrice() { return GetTotalPrice(); }
    }

    class TicketPackageModel : PackageModel
    {
        private TicketItemPackage package;
        private string cartName;

        /// <summary>
        /// The cart name stays null, so this model prints no pocket title.
        /// </summary>
        public TicketPackageModel(TicketItemPackage package) { this.package = package; }

        public TicketPackageModel(TicketItemPackage package, string cartName) { this.package = package; this.cartName = cartName; }

        protected override string GetCartName() { return cartName; }

        protected override decimal? GetItemPrice() { return package.SellPrice; }

        protected override string GetName() { return package.Name; }

        protected override decimal? GetQty() { return package.Qty; }

        protected override decimal? GetTotalPrice() { return package.Price; }
    }

    class TicketStandardPackageModel : PackageModel
    {
        private readonly TicketItemStandardPackage standardPackage;
        private readonly string cartName;

        public TicketStandardPackageModel(TicketItemStandardPackage standardPackage, string cartName = null)
        {
            this.standardPackage = standardPackage;
            this.cartName = cartName;
        }

        protected override string GetCartName() { return cartName; }

        protected override decimal? GetItemPrice() { return standardPackage.SellPrice; }

        protected override string GetName() { return standardPackage.Name; }

        protected override decimal? GetQty() { return standardPackage.Qty; }

        protected override decimal? GetTotalPrice() { return standardPackage.Price; }
    }

    class TicketItemElementFilter : PackageElementFilter
    {
        protected override bool AllowPocketInfo { get { return true; } }

        protected override void AfterInited()
        {
            base.AfterInited();

            // For these industry versions, a weight row is appended after all default rows. The
            // retail enterprise version prints only indentation as its title, while the others
            // print a label. Nothing is added when the parent had no rows, because DefaultList is
            // then null.
            if (PosClientContext.IndustryVersion == IndustryVersion.RetailEnterprise || PosClientContext.IndustryVersion == IndustryVersion.Agricultural || (SecondIndustryVersion.ENTERPRISE_RETAIL_STANDARD == PosClientContext.SecondIndustryVersion))
            {
                RowElement weigthInfo = new RowElement();
                TextElement title = new TextElement(PosClientContext.IndustryVersion == IndustryVersion.RetailEnterprise ? "    " : "    去包装重量:");
                FieldElement weight = new FieldElement("去包装重量", null);

                PlaceholderElement placeholder = new PlaceholderElement(PlaceholderType.Any);

                placeholder.AddItem(title);
                placeholder.AddItem(weight);
                weigthInfo.AddItem(placeholder);

                if (base.DefaultList != null)
                    base.DefaultList.Add(weigthInfo);
            }
        }

        protected override IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            // A direct cast, so the instance must be a TicketItemTemp.
            TicketItemTemp item = (TicketItemTemp)instance;

            if (!string.IsNullOrEmpty(item.PackageUid))
            {
                if (IsOnlyPackageInfo)
                {
                    // A build-wide dictionary keyed by PackageUid. The first item of a package
                    // replaces the instance with a package model, and later items of the same
                    // package set it to null.
                    var packageIds = args.GetCreateCacheValue<Dictionary<string, object>>("PackageIds");

                    if (packageIds.ContainsKey(item.PackageUid))
                    {
                        instance = null;
                    }
                    else if (item.IsStandardPackage)
                    {
                        packageIds[item.PackageUid] = item.StandardPackage;
                        instance = new TicketStandardPackageModel(item.StandardPackage);
                    }
                    else
                    {
                        packageIds[item.PackageUid] = item.Package;
                        instance = new TicketPackageModel(item.Package);
                    }
                }

                // The group name is set to the package name in both modes.
                groupName = PackageName;

                return PackageList;
            }
            else
            {
                // Items with a null or empty PackageUid get the default rows and leave the group
                // name untouched.
                return DefaultList;
            }
        }
    }
}
