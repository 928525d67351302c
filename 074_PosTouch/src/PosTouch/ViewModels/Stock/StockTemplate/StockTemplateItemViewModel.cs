/*
 * Wraps one StocktakingTemplate as a row on the template page, exposing its Name, Id and Uid
 * read-only from the wrapped object. Selecting the row replaces the owning page's PageData with a
 * product-selection view model built for this template.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Stock.StockTemplate
{
    public class StockTemplateItemViewModel: BaseWinFormViewModel<StockTemplateItemViewModel>
    {
        public StockTemplateItemViewModel(StocktakingTemplate stocktakingTemplate, StockTemplateViewModel stockTemplateViewModel)
        {
            currentTemplate = stocktakingTemplate;
            pageViewModel = stockTemplateViewModel;
        }

        private StockTemplateViewModel pageViewModel { get; set; }
        private StocktakingTemplate currentTemplate { get; set; }

        public string Name
        {
            get
            {
                return currentTemplate.Name;
            }
        }

        public long Id
        {
            get
            {
                return currentTemplate.Id;
            }
        }
        public long Uid
        {
            get
            {
                return currentTemplate.Uid;
            }
        }

        /// <summary>
        /// Each read builds a new ActionCommand, and the command parameter is ignored.
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The new view model receives this row and the parent page, and this row's
                    // CurrentPage is copied onto it so both work against the same page.
                    pageViewModel.PageData = new StockTemplateProductSelectViewModel(this, pageViewModel) { CurrentPage = CurrentPage };
                   
                });
            }
        }
    }
}
