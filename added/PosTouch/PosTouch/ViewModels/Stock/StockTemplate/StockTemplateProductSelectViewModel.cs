using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.P;
using PosTouch.ViewModels.Auth;

namespace PosTouch.ViewModels.Stock.StockTemplate
{
    /// <summary>
    /// The second page of the stocktaking-template window: the products a template counts, each
    /// with the quantity counted for it. The template's selection rules (IStockRepository) choose
    /// them: an entity type (product, category, productBrand, productTag) with include type 1
    /// (take) or 2 (leave out). Scanning or typing a barcode or name in the search box selects the
    /// matching row; Ctrl+Shift+Z clears the counts, Ctrl+P prints the list, Ctrl+D exports it.
    /// </summary>
    public class StockTemplateProductSelectViewModel : BaseWinFormViewModel<StockTemplateProductSelectViewModel>
    {
        public const int IncludeTypeInclude = 1;
        public const int IncludeTypeExcept = 2;

        private readonly StockTemplateViewModel pageViewModel;
        private string searchText;
        private StockTemplateProductItemViewModel selectedItem;

        public StockTemplateProductSelectViewModel(StockTemplateItemViewModel template, StockTemplateViewModel stockTemplateViewModel)
        {
            pageViewModel = stockTemplateViewModel;
            Template = template;
            var rules = ObjectsContainer.GetObject<IStockRepository>(false)?.GetStocktakingTemplateSelectionRules(template.Uid);
            int index = 0;
            Items = new ObservableCollection<StockTemplateProductItemViewModel>(
                SelectTemplateProducts(rules, PosTouch.DAL.ProductService.GetAllProducts(), GetProductUidsOfTags, GetProductUidsOfBrands)
                    .Select(T => new StockTemplateProductItemViewModel(T, GetCategoryName(T.categoryUId), ++index)));
        }

        public StockTemplateItemViewModel Template { get; private set; }

        public string TemplateName
        {
            get { return Template?.Name; }
        }

        public ObservableCollection<StockTemplateProductItemViewModel> Items { get; private set; }

        private bool? isStocktakingLookOrginal;

        /// <summary>
        /// The cashier may see the stock the till had before the count (the original-stock column
        /// of the list, the print and the export); asked of the cashier permissions when first read.
        /// </summary>
        public bool IsStocktakingLookOrginal
        {
            get
            {
                if (!isStocktakingLookOrginal.HasValue)
                {
                    isStocktakingLookOrginal = Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.STOCKTAKINGLOOKORIGINAL, false, 1L));
                }
                return isStocktakingLookOrginal.Value;
            }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                NotifyPropertyChanged(T => T.SearchText);
            }
        }

        public StockTemplateProductItemViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                NotifyPropertyChanged(T => T.SelectedItem);
            }
        }

        /// <summary>
        /// The number of products counted so far.
        /// </summary>
        public int CountedCount
        {
            get { return Items.Count(T => T.NewStock.HasValue); }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    Search(SearchText);
                    SearchText = string.Empty;
                });
            }
        }

        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    pageViewModel.PageData = new StockTemplateSelectViewModel(pageViewModel) { CurrentPage = CurrentPage };
                });
            }
        }

        public IViewCommand CleanCommand
        {
            get { return new ActionCommand(obj => Clean()); }
        }

        public IViewCommand PrintCommand
        {
            get { return new ActionCommand(obj => PrintDetailedList()); }
        }

        public IViewCommand ExportCommand
        {
            get { return new ActionCommand(obj => ExportCSV()); }
        }

        /// <summary>
        /// Selects the first row whose barcode is the text, else the first whose name holds it;
        /// false (and nothing selected) when no row matches.
        /// </summary>
        public bool Search(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            text = text.Trim();
            var item = Items.FirstOrDefault(T => string.Equals(T.Barcode, text, StringComparison.OrdinalIgnoreCase))
                ?? Items.FirstOrDefault(T => T.Name != null && T.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            SelectedItem = item;
            return item != null;
        }

        /// <summary>
        /// Forgets every quantity counted on this page.
        /// </summary>
        public void Clean()
        {
            foreach (var item in Items)
            {
                item.NewStock = null;
            }
            NotifyPropertyChanged(T => T.CountedCount);
        }

        /// <summary>
        /// Prints the template's product list (with the counted quantities) on the receipt printer.
        /// </summary>
        public void PrintDetailedList()
        {
            AppPrinter.getAppPrinter().AddTicketItem(LocalizeExtensions.Localize("盘点清单"), new TextTemp(GetDetailedListText()));
        }

        /// <summary>
        /// Writes the product list to a CSV file the cashier chooses.
        /// </summary>
        public void ExportCSV()
        {
            StocktakingExportCSV.Do(Items.ToList(), IsStocktakingLookOrginal);
        }

        /// <summary>
        /// The printed list: the template's name, then one line per product with its name, barcode,
        /// (the original stock when the cashier may see it) and the counted quantity ("-" when not
        /// counted yet).
        /// </summary>
        public string GetDetailedListText()
        {
            var sb = new StringBuilder();
            sb.AppendLine(LocalizeExtensions.Localize("盘点模板：") + TemplateName);
            sb.AppendLine(LocalizeExtensions.Localize("打印时间：") + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            foreach (var item in Items)
            {
                sb.Append(item.Index).Append(". ").Append(item.Name).Append(" ").AppendLine(item.Barcode);
                if (IsStocktakingLookOrginal)
                {
                    sb.Append(LocalizeExtensions.Localize("原库存：")).Append(item.Stock.ToString("0.###")).Append("  ");
                }
                sb.Append(LocalizeExtensions.Localize("盘点数量：")).AppendLine(item.NewStock.HasValue ? item.NewStock.Value.ToString("0.###") : "-");
            }
            sb.AppendLine(LocalizeExtensions.Localize("已盘：") + CountedCount + "/" + Items.Count);
            return sb.ToString();
        }

        /// <summary>
        /// The products a template counts, in product order (uid). Rules of one entity type with
        /// include type 1 keep only the products they name; with include type 2 they drop them; a
        /// template without a taking rule takes every enabled product before the leave-out rules
        /// apply. Disabled products are never counted. Tags and brands are resolved to product uids
        /// by the two lookups.
        /// </summary>
        public static List<Product> SelectTemplateProducts(IEnumerable<StocktakingTemplateSelectionRuleItem> rules, IEnumerable<Product> products,
            Func<List<long>, HashSet<long>> productUidsOfTags, Func<List<long>, HashSet<long>> productUidsOfBrands)
        {
            var ruleList = (rules ?? Enumerable.Empty<StocktakingTemplateSelectionRuleItem>())
                .Where(T => !string.IsNullOrEmpty(T.EntityType) && T.EntityKey > 0).ToList();
            var candidates = (products ?? Enumerable.Empty<Product>()).Where(T => T.enable != 0).ToList();

            Func<string, long, List<long>> keys = (type, includeType) => ruleList
                .Where(T => string.Equals(T.EntityType, type, StringComparison.OrdinalIgnoreCase) && T.IncludeType == includeType)
                .Select(T => T.EntityKey).Distinct().ToList();

            var includeProducts = keys("product", IncludeTypeInclude);
            var includeCategories = keys("category", IncludeTypeInclude);
            var includeBrands = keys("productBrand", IncludeTypeInclude);
            var includeTags = keys("productTag", IncludeTypeInclude);
            var exceptProducts = keys("product", IncludeTypeExcept);
            var exceptCategories = keys("category", IncludeTypeExcept);
            var exceptBrands = keys("productBrand", IncludeTypeExcept);
            var exceptTags = keys("productTag", IncludeTypeExcept);

            var tagProducts = includeTags.Count > 0 ? productUidsOfTags(includeTags) : new HashSet<long>();
            var brandProducts = includeBrands.Count > 0 ? productUidsOfBrands(includeBrands) : new HashSet<long>();
            bool hasInclude = includeProducts.Count + includeCategories.Count + includeBrands.Count + includeTags.Count > 0;
            if (hasInclude)
            {
                candidates = candidates.Where(T => includeProducts.Contains(T.uId) || includeCategories.Contains(T.categoryUId)
                    || brandProducts.Contains(T.uId) || tagProducts.Contains(T.uId)).ToList();
            }

            var exceptTagProducts = exceptTags.Count > 0 ? productUidsOfTags(exceptTags) : new HashSet<long>();
            var exceptBrandProducts = exceptBrands.Count > 0 ? productUidsOfBrands(exceptBrands) : new HashSet<long>();
            return candidates.Where(T => !exceptProducts.Contains(T.uId) && !exceptCategories.Contains(T.categoryUId)
                    && !exceptTagProducts.Contains(T.uId) && !exceptBrandProducts.Contains(T.uId))
                .OrderBy(T => T.uId).ToList();
        }

        private static HashSet<long> GetProductUidsOfTags(List<long> tagUids)
        {
            var products = ObjectsContainer.GetObject<IProductRepository>(false)?.GetProductByTagUIds(tagUids);
            return new HashSet<long>((products ?? new List<Product>()).Select(T => T.uId));
        }

        private static HashSet<long> GetProductUidsOfBrands(List<long> brandUids)
        {
            var uids = new HashSet<long>();
            var parameters = brandUids.Select((uid, i) => new SQLiteParameter("@brand" + i, uid)).ToArray();
            using (var reader = PosTouch.DAL.DBHelper.GetReader("SELECT productUid FROM productCommonAttribute WHERE brandUid IN ("
                + string.Join(",", parameters.Select(T => T.ParameterName)) + ")", parameters))
            {
                while (reader.Read())
                {
                    if (reader["productUid"] != DBNull.Value)
                    {
                        uids.Add(Convert.ToInt64(reader["productUid"]));
                    }
                }
            }
            return uids;
        }

        private readonly Dictionary<long, string> categoryNames = new Dictionary<long, string>();

        private string GetCategoryName(long categoryUid)
        {
            string name;
            if (!categoryNames.TryGetValue(categoryUid, out name))
            {
                name = CategoryManager.GetAllCategories()?.FirstOrDefault(T => T.uid == categoryUid)?.name ?? string.Empty;
                categoryNames[categoryUid] = name;
            }
            return name;
        }
    }

    /// <summary>
    /// One product of a stocktaking template: what the till has and what was counted.
    /// </summary>
    public class StockTemplateProductItemViewModel : BaseWinFormViewModel<StockTemplateProductItemViewModel>
    {
        private decimal? newStock;

        public StockTemplateProductItemViewModel(Product product, string categoryName, int index)
        {
            BelongProduct = product;
            CategoryName = categoryName;
            Index = index;
        }

        public Product BelongProduct { get; private set; }

        public int Index { get; private set; }

        public string CategoryName { get; private set; }

        public string Name
        {
            get { return BelongProduct?.name; }
        }

        public string Barcode
        {
            get { return BelongProduct?.barcode; }
        }

        public string UnitName
        {
            get { return BelongProduct?.baseUnitName; }
        }

        /// <summary>
        /// The till's stock before the count.
        /// </summary>
        public decimal Stock
        {
            get { return BelongProduct?.stock ?? 0; }
        }

        /// <summary>
        /// The quantity counted; null while the product is not counted.
        /// </summary>
        public decimal? NewStock
        {
            get { return newStock; }
            set
            {
                newStock = value;
                NotifyPropertyChanged(T => T.NewStock);
            }
        }
    }
}
