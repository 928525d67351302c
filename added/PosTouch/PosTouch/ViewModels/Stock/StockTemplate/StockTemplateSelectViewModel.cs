using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Stock.StockTemplate
{
    /// <summary>
    /// The first page of the stocktaking-template window: the enabled templates of the store
    /// (IStockRepository), one StockTemplateItemViewModel each; choosing one swaps the window's
    /// PageData to that template's products.
    /// </summary>
    public class StockTemplateSelectViewModel : BaseWinFormViewModel<StockTemplateSelectViewModel>
    {
        private readonly StockTemplateViewModel pageViewModel;

        public StockTemplateSelectViewModel(StockTemplateViewModel stockTemplateViewModel)
        {
            pageViewModel = stockTemplateViewModel;
            var templates = ObjectsContainer.GetObject<IStockRepository>(false)?.GetStocktakingTemplates();
            Templates = new ObservableCollection<StockTemplateItemViewModel>(
                (templates ?? new System.Collections.Generic.List<PeltaLin.Domain.Objects.StocktakingTemplate>())
                    .OrderBy(T => T.Id)
                    .Select(T => new StockTemplateItemViewModel(T, stockTemplateViewModel) { CurrentPage = stockTemplateViewModel?.CurrentPage }));
        }

        /// <summary>
        /// The enabled templates, in the order they were made.
        /// </summary>
        public ObservableCollection<StockTemplateItemViewModel> Templates { get; private set; }

        /// <summary>
        /// True when the store has no enabled template (the page then shows a hint instead of a list).
        /// </summary>
        public bool IsEmpty
        {
            get { return Templates.Count == 0; }
        }
    }
}
