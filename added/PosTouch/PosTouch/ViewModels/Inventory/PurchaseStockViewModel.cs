using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.ViewModels.Inventory
{
    /// <summary>
    /// The colour/size purchase entry (PurchaseStockAddWithKeyboardView): a product's colours, each
    /// with its sizes and the quantity taken into stock per size, the number keyboard, and the
    /// batch fill (a quantity given to every size of the colour and size chosen, "全部…" for all).
    /// Held in no part: written from its view.
    /// </summary>
    public class PurchaseStockViewModel : BaseWinFormViewModel<PurchaseStockViewModel>
    {
        private List<ProductColor> productColorGroupList;
        private List<ProductSize> productSizeGroupList;
        private decimal batchStock;
        private string currentBatchColorSelect;
        private string currentBatchSizeSelect;

        public PurchaseStockViewModel(IEnumerable<ProductColor> colors)
        {
            KeybordViewModel = new NumberboardViewModel();
            BatchOperate = new ActionCommand(o => FillBatch());
            ProductColorGroupList = (colors ?? Enumerable.Empty<ProductColor>()).ToList();
        }

        public NumberboardViewModel KeybordViewModel { get; private set; }

        /// <summary>The product's colours (each with its sizes).</summary>
        public List<ProductColor> ProductColorGroupList
        {
            get { return productColorGroupList; }
            set
            {
                productColorGroupList = value ?? new List<ProductColor>();
                NotifyPropertyChanged(o => o.ProductColorGroupList);
                ProductSizeGroupList = productColorGroupList.SelectMany(o => o.Sizes ?? new List<ProductSize>())
                    .GroupBy(o => o.SizeTxt).Select(o => new ProductSize { SizeTxt = o.Key }).ToList();
            }
        }

        /// <summary>The sizes any colour has (the batch size choice).</summary>
        public List<ProductSize> ProductSizeGroupList
        {
            get { return productSizeGroupList; }
            private set
            {
                productSizeGroupList = value;
                NotifyPropertyChanged(o => o.ProductSizeGroupList);
            }
        }

        /// <summary>The quantity the batch fill gives.</summary>
        public decimal BatchStock
        {
            get { return batchStock; }
            set
            {
                batchStock = value;
                NotifyPropertyChanged(o => o.BatchStock);
            }
        }

        /// <summary>The colour the batch fill applies to ("全部" + colour title for every colour).</summary>
        public string CurrentBatchColorSelect
        {
            get { return currentBatchColorSelect; }
            set
            {
                currentBatchColorSelect = value;
                NotifyPropertyChanged(o => o.CurrentBatchColorSelect);
            }
        }

        /// <summary>The size the batch fill applies to ("全部" + size title for every size).</summary>
        public string CurrentBatchSizeSelect
        {
            get { return currentBatchSizeSelect; }
            set
            {
                currentBatchSizeSelect = value;
                NotifyPropertyChanged(o => o.CurrentBatchSizeSelect);
            }
        }

        public IViewCommand BatchOperate { get; private set; }

        /// <summary>The quantity of every size of the colour and size chosen becomes BatchStock.</summary>
        private void FillBatch()
        {
            var allColors = LocalizeExtensions.Localize("全部") + PosClientContext.ProductColorTitle;
            var allSizes = LocalizeExtensions.Localize("全部") + PosClientContext.ProductSizeTitle;
            foreach (var color in ProductColorGroupList)
            {
                if (!string.IsNullOrEmpty(CurrentBatchColorSelect) && CurrentBatchColorSelect != allColors && color.ColorTxt != CurrentBatchColorSelect)
                {
                    continue;
                }
                foreach (var size in color.Sizes ?? new List<ProductSize>())
                {
                    if (!string.IsNullOrEmpty(CurrentBatchSizeSelect) && CurrentBatchSizeSelect != allSizes && size.SizeTxt != CurrentBatchSizeSelect)
                    {
                        continue;
                    }
                    size.InStock = BatchStock;
                }
            }
        }
    }
}
