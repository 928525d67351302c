using PeltaLin.Core;

namespace PosTouch.ViewModels.Stock.StockTemplate
{
    /// <summary>
    /// The setting panel of the stocktaking-template window; closing it calls FormClose, which the
    /// window sets to hide the panel.
    /// </summary>
    public class StockTemplateSettingViewModel : BaseWinFormViewModel<StockTemplateSettingViewModel>
    {
        public System.Action FormClose { get; set; }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    FormClose?.Invoke();
                });
            }
        }
    }
}
