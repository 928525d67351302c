using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// The count page (PageStore): the products of the whole store or of the chosen categories
    /// counted against their stock (StockTakingSheet). A barcode scan counts one more of the product,
    /// a search finds the line to type the count into; the lines shown are all, the counted or the
    /// uncounted ones. The count is saved as the business cache now and then and on closing, so an
    /// unfinished count can be resumed (isCache).
    /// </summary>
    public class PageStoreViewModel : Bindable
    {
        private readonly StockTakingSheet sheet;
        private readonly List<PageStoreItemViewModel> allItems;
        private ItemShowMode showMode = ItemShowMode.All;
        private bool newStockSortDescending;
        private bool diffStockSortDescending;
        private Timer saveTimer;
        private string searchText;
        private bool isSearchMode;
        private bool isStocktakingLookOrginal;

        /// <summary>
        /// How often the count is saved while the page is open.
        /// </summary>
        internal static TimeSpan SaveInterval = TimeSpan.FromMinutes(1);

        public PageStoreViewModel(bool isCache, List<CategoryTopLevelItem> categories)
        {
            sheet = (isCache ? StockTakingSheet.LoadCache() : null) ?? StockTakingSheet.Load();
            var categoryUids = categories == null ? null : new HashSet<long>(categories.SelectMany(o => (o.ChildrenList ?? new List<long>()).Concat(new[] { o.Uid })));
            var categoryNames = (ObjectsContainer.GetObject<ICategoryRepository>(false)?.GetALLCategorys() ?? Enumerable.Empty<Category>())
                .GroupBy(o => o.uid).ToDictionary(o => o.Key, o => o.First().name);
            allItems = sheet.Items
                .Where(o => categoryUids == null || categoryUids.Contains(o.CategoryUid))
                .Select(o =>
                {
                    string name;
                    categoryNames.TryGetValue(o.CategoryUid, out name);
                    return new PageStoreItemViewModel(sheet, o, name) { Changed = RaiseTotals };
                })
                .ToList();

            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            isSearchMode = settings?.GetValue(SystemSettingKey.StockTakingScanMode, "0") == "1";
            var strategy = settings?.GetValue(SystemSettingKey.ImportConflictingProductStrategy, null);
            IsExistAddProduct = string.IsNullOrEmpty(strategy) ? (bool?)null : strategy == "1";
            IsApparel = PosClientContext.IndustryVersion == IndustryVersion.Apparel;

            Items = new ObservableCollection<PageStoreItemViewModel>();
            RefreshItems();
            StartDispatcherTimer();
        }

        /// <summary>
        /// The lines shown (by the show mode and the last sort).
        /// </summary>
        public ObservableCollection<PageStoreItemViewModel> Items { get; }

        public Action WindowPageBack { get; set; }

        public Action WindowPageClose { get; set; }

        /// <summary>
        /// The text of the search/scan box.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set { RaiseNotifyPropertyChanged(ref searchText, value, nameof(SearchText)); }
        }

        /// <summary>
        /// Search mode: the box finds the line and the count is typed in; scan mode: each scan of a
        /// barcode counts one more.
        /// </summary>
        public bool IsSearchMode
        {
            get { return isSearchMode; }
            set { RaiseNotifyPropertyChanged(ref isSearchMode, value, nameof(IsSearchMode)); }
        }

        /// <summary>
        /// Shows the stock before the count.
        /// </summary>
        public bool IsStocktakingLookOrginal
        {
            get { return isStocktakingLookOrginal; }
            set { RaiseNotifyPropertyChanged(ref isStocktakingLookOrginal, value, nameof(IsStocktakingLookOrginal)); }
        }

        public bool IsApparel { get; }

        /// <summary>
        /// How an imported product already counted is taken: true adds the imported count, false
        /// replaces it; null until the cashier has chosen.
        /// </summary>
        public bool? IsExistAddProduct { get; set; }

        public ItemShowMode ShowMode => showMode;

        public int CountedNumber => allItems.Count(o => o.IsCounted);

        public int UncountedNumber => allItems.Count(o => !o.IsCounted);

        public decimal TotalDifferenceAmount => allItems.Where(o => o.IsCounted).Sum(o => o.DifferenceAmount ?? 0m);

        /// <summary>
        /// Finds the line of the text in the box (barcode first, then a name containing it) and gives
        /// its index in the lines shown, -1 when none. In scan mode the product found by barcode is
        /// counted one more.
        /// </summary>
        public int ProductSearchCommand()
        {
            var text = (SearchText ?? string.Empty).Trim();
            if (text.Length == 0)
            {
                return -1;
            }
            var item = allItems.FirstOrDefault(o => string.Equals(o.Barcode, text, StringComparison.OrdinalIgnoreCase))
                ?? (IsSearchMode ? allItems.FirstOrDefault(o => o.Name != null && o.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) : null);
            if (item == null)
            {
                return -1;
            }
            if (!IsSearchMode)
            {
                item.NewStock = (item.NewStock ?? 0m) + 1m;
            }
            SearchText = string.Empty;
            if (!Items.Contains(item))
            {
                ShowModeChanged(ItemShowMode.All);
            }
            return Items.IndexOf(item);
        }

        public void ShowModeChanged(ItemShowMode mode)
        {
            showMode = mode;
            RefreshItems();
        }

        /// <summary>
        /// Counts every uncounted line shown at its stock before the count.
        /// </summary>
        public void QuickStockTaking()
        {
            foreach (var item in Items.Where(o => !o.IsCounted).ToList())
            {
                item.NewStock = item.OldStock;
            }
            RefreshItems();
        }

        /// <summary>
        /// Forgets every count of this sheet.
        /// </summary>
        public void ClearHaveStockItems()
        {
            if (CountedNumber == 0 || !StockTakingController.Current.AppMessageBox_Show("确定清空已盘点的商品？".Localize(), "清空盘点".Localize(), "确定".Localize(), "取消".Localize()))
            {
                return;
            }
            sheet.ClearCounts();
            allItems.ForEach(o => o.Refresh());
            RefreshItems();
        }

        /// <summary>
        /// Takes the counts of an imported file: barcode and counted stock per product. An already
        /// counted product gets the imported count added (IsExistAddProduct) or replaced.
        /// </summary>
        public ImportFileItemViewModel ImportCounts(string name, IEnumerable<KeyValuePair<string, decimal>> counts)
        {
            int taken = 0;
            var unknown = new List<string>();
            foreach (var count in counts)
            {
                var item = allItems.FirstOrDefault(o => string.Equals(o.Barcode, count.Key, StringComparison.OrdinalIgnoreCase));
                if (item == null)
                {
                    unknown.Add(count.Key);
                    continue;
                }
                item.NewStock = item.IsCounted && IsExistAddProduct == true ? item.NewStock + count.Value : count.Value;
                taken++;
            }
            RefreshItems();
            return new ImportFileItemViewModel
            {
                Name = name,
                IsSuccess = unknown.Count == 0,
                Message = unknown.Count == 0 ? string.Format("导入{0}个商品".Localize(), taken) : string.Format("导入{0}个商品，未找到条码：{1}".Localize(), taken, string.Join(",", unknown)),
            };
        }

        public void ResetNewStockSort()
        {
            newStockSortDescending = !newStockSortDescending;
            Sort(o => o.NewStock ?? decimal.MinValue, newStockSortDescending);
        }

        public void ResetDiffStockSort()
        {
            diffStockSortDescending = !diffStockSortDescending;
            Sort(o => o.DifferenceStock ?? decimal.MinValue, diffStockSortDescending);
        }

        /// <summary>
        /// The lines shown as CSV (barcode, name, category, price, [stock before], counted,
        /// difference, difference amount).
        /// </summary>
        public string GetCsvContent()
        {
            var text = new StringBuilder();
            var head = new List<string> { "商品条码".Localize(), "品名".Localize(), "分类".Localize(), "单价(元)".Localize() };
            if (IsStocktakingLookOrginal) head.Add("盘前库存".Localize());
            head.AddRange(new[] { "盘后库存".Localize(), "差异库存".Localize(), "差异金额(元)".Localize() });
            text.AppendLine(string.Join(",", head));
            foreach (var item in Items)
            {
                var line = new List<string> { Csv(item.Barcode), Csv(item.Name), Csv(item.CategoryName), item.SellPrice.ToString(CultureInfo.InvariantCulture) };
                if (IsStocktakingLookOrginal) line.Add(item.OldStock.ToString(CultureInfo.InvariantCulture));
                line.Add(item.NewStock?.ToString(CultureInfo.InvariantCulture) ?? string.Empty);
                line.Add(item.DifferenceStock?.ToString(CultureInfo.InvariantCulture) ?? string.Empty);
                line.Add(item.DifferenceAmount?.ToString(CultureInfo.InvariantCulture) ?? string.Empty);
                text.AppendLine(string.Join(",", line));
            }
            return text.ToString();
        }

        public void ExportCSV()
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.Title = "选择导出盘点清单路径".Localize();
                dialog.Filter = "*.csv|*.csv";
                dialog.FileName = "stocktaking_" + DateTime.Now.ToString("yyMMddHHmmss") + ".csv";
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                File.WriteAllText(dialog.FileName, GetCsvContent(), Encoding.UTF8);
            }
        }

        /// <summary>
        /// Prints the lines shown on the printer the cashier picks.
        /// </summary>
        public void PrintTakingList()
        {
            var dialog = new System.Windows.Controls.PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            var document = new System.Windows.Documents.FlowDocument(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(GetCsvContent().Replace(",", "\t"))))
            {
                FontSize = 11,
                PageWidth = dialog.PrintableAreaWidth,
                ColumnWidth = dialog.PrintableAreaWidth,
            };
            dialog.PrintDocument(((System.Windows.Documents.IDocumentPaginatorSource)document).DocumentPaginator, "盘点清单".Localize());
        }

        /// <summary>
        /// Saves the count (when anything is counted) and stops the saving.
        /// </summary>
        public void CloseCommand(object parameter)
        {
            StopDispatcherTimer();
            SaveCache();
        }

        public void StartDispatcherTimer()
        {
            StopDispatcherTimer();
            saveTimer = new Timer(o => SaveCache(), null, SaveInterval, SaveInterval);
        }

        public void StopDispatcherTimer()
        {
            saveTimer?.Dispose();
            saveTimer = null;
        }

        internal bool SaveCache()
        {
            lock (sheet)
            {
                return sheet.CountedNumber > 0 && sheet.SaveCache();
            }
        }

        private void Sort(Func<PageStoreItemViewModel, decimal> key, bool descending)
        {
            var sorted = (descending ? Items.OrderByDescending(key) : Items.OrderBy(key)).ToList();
            Items.Clear();
            sorted.ForEach(Items.Add);
        }

        private void RefreshItems()
        {
            Items.Clear();
            foreach (var item in allItems.Where(o => showMode == ItemShowMode.All || (showMode == ItemShowMode.Stocked) == o.IsCounted))
            {
                Items.Add(item);
            }
            RaiseTotals();
        }

        private void RaiseTotals()
        {
            RaiseNotifyPropertyChanged(nameof(CountedNumber));
            RaiseNotifyPropertyChanged(nameof(UncountedNumber));
            RaiseNotifyPropertyChanged(nameof(TotalDifferenceAmount));
        }

        private static string Csv(string value)
        {
            value = value ?? string.Empty;
            return value.IndexOfAny(new[] { ',', '"', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }
    }
}
