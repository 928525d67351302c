using System.Windows.Forms;
using PeltaLin.Core;

namespace PosTouch.ViewModels.DailyCashiserSummariesPage.DayConditions
{
    /// <summary>
    /// The day-conditions dialog (DayConditionsPage): the caller opens it with this model and reads the result
    /// after it closes. ConfirmCommand, run by the view once every box holds a valid value, closes it with OK.
    /// </summary>
    public class DayConditionsViewModel : BaseWinFormViewModel<DayConditionsViewModel>
    {
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    this.CurrentPage.PageDialogResult = DialogResult.OK;
                    this.CurrentPage.Back();
                });
            }
        }
    }
}
