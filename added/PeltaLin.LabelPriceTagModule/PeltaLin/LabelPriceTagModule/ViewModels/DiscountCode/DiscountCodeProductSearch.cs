using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    /// <summary>
    /// One product a discount-code search found, with the scanned barcode's data when the
    /// keyword was a barcode (held in no part; written from the print page's calls).
    /// </summary>
    public class DiscountCodeProductSearchMatch
    {
        public Product Product { get; set; }

        /// <summary>The parsed barcode (weight or price codes), or null for a name search.</summary>
        public BarcodeInfo BarcodeInfo { get; set; }
    }

    /// <summary>What a discount-code search returns.</summary>
    internal class DiscountCodeProductSearchResult
    {
        public List<DiscountCodeProductSearchMatch> Items { get; } = new List<DiscountCodeProductSearchMatch>();

        /// <summary>True when the search already told the user why nothing was found.</summary>
        public bool HasShownMessage { get; set; }
    }

    /// <summary>
    /// The discount-code page's product search: the module's product match (name, pinyin,
    /// barcode, extended barcode, then a fuzzy pass), disabled products left out.
    /// </summary>
    internal static class DiscountCodeProductSearchHelper
    {
        /// <summary>Most products a search lists.</summary>
        private const int MaxQueryCount = 500;

        internal static DiscountCodeProductSearchResult Search(string keyword)
        {
            var result = new DiscountCodeProductSearchResult();
            if (string.IsNullOrWhiteSpace(keyword))
                return result;
            var products = new ModuleRepository().GetProductMatching(keyword.Trim(), null, false, false, maxQueryCount: MaxQueryCount) ?? new List<Product>();
            foreach (var product in products)
            {
                result.Items.Add(new DiscountCodeProductSearchMatch { Product = product });
            }
            return result;
        }
    }

    /// <summary>One product of the several-matches picker.</summary>
    public class DiscountCodeProductSearchItemViewModel : Bindable
    {
        private bool isSelected;

        public DiscountCodeProductSearchItemViewModel(DiscountCodeProductSearchMatch match)
        {
            Match = match;
        }

        public DiscountCodeProductSearchMatch Match { get; private set; }

        public Product Product { get { return Match.Product; } }

        public string Name { get { return Product?.name; } }

        public string Barcode { get { return Product?.barcode; } }

        public string Price { get { return Product == null ? string.Empty : Product.sellPrice.ToString("0.00"); } }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>A click on the product toggles it.</summary>
        public IViewCommand ClickCommand
        {
            get { return new ActionCommand(obj => IsSelected = !IsSelected); }
        }
    }

    /// <summary>
    /// The picker a discount-code search opens when the keyword matches several products: the
    /// ticked ones go to the confirm action, then the window closes.
    /// </summary>
    public class DiscountCodeProductSearchViewModel : Bindable
    {
        private readonly Action<IEnumerable<DiscountCodeProductSearchMatch>> confirmAction;
        private ObservableCollection<DiscountCodeProductSearchItemViewModel> items = new ObservableCollection<DiscountCodeProductSearchItemViewModel>();
        private string inputKey;

        public DiscountCodeProductSearchViewModel(Action<IEnumerable<DiscountCodeProductSearchMatch>> confirmAction)
        {
            this.confirmAction = confirmAction;
        }

        /// <summary>Raised when the picker is done and its window should close.</summary>
        public event Action CloseRequested;

        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
            }
        }

        public ObservableCollection<DiscountCodeProductSearchItemViewModel> Items
        {
            get { return items; }
            private set
            {
                items = value;
                RaiseNotifyPropertyChanged("Items");
            }
        }

        /// <summary>Lists the matches of the search typed as <paramref name="key"/>.</summary>
        public void Show(string key, IEnumerable<DiscountCodeProductSearchMatch> matches)
        {
            InputKey = key;
            Items = new ObservableCollection<DiscountCodeProductSearchItemViewModel>((matches ?? Enumerable.Empty<DiscountCodeProductSearchMatch>()).Select(o => new DiscountCodeProductSearchItemViewModel(o)));
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var selected = Items.Where(o => o.IsSelected).Select(o => o.Match).ToList();
                    if (selected.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何商品，请确认！"));
                        return;
                    }
                    confirmAction?.Invoke(selected);
                    CloseRequested?.Invoke();
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => CloseRequested?.Invoke()); }
        }
    }

    /// <summary>
    /// The spec type of a label template whose size is its own size text (custom size), as the
    /// label screens read it (10000; held in no part).
    /// </summary>
    internal enum ContentType
    {
        Content_size = 10000,
    }

    /// <summary>
    /// Kind of a discount-code label template (its isDefault flag; held in no part): the
    /// system-recommended standard layouts.
    /// </summary>
    internal enum TemplateType
    {
        STANDARD = 1,
    }
}
