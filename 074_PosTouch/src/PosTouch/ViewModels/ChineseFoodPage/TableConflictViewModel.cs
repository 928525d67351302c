/*
 * Backs a confirmation dialog shown when a table already has a booking at a given time. The
 * constructor builds the localized warning from the table and time text and picks the confirm
 * label from isShowAppoint. ConfirmCommand and CancelCommand close the page with OK or Cancel.
 * ShowAppointCommand opens the appointment page modally and then goes back without setting a
 * result.
 */
using PeltaLin;
using PeltaLin.Core;
using PosTouch.Views;
using System.Windows.Forms;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class TableConflictViewModel : BaseWinFormViewModel<TableConflictViewModel>
    {
        public TableConflictViewModel(string tableInfo, string timeInfo, bool isShowAppoint)
        {
            this.ConflictInfo = string.Format("{0} 已在{1}存在预订，为避免客人用餐冲突，请您再次确认".Localize(), tableInfo, timeInfo);
            this.IsShowAppoint = isShowAppoint;
            // True picks the open-table label and false picks the confirm-booking label.
            this.ConfirmText = isShowAppoint ? "确认开台".Localize() : "确认预约".Localize();
        }

        public string ConflictInfo { get; set; }

        public string ConfirmText { get; set; }

        public bool IsShowAppoint { get; set; }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    this.CurrentPage.PageDialogResult = DialogResult.OK;
                    ViewLocator.Back(1);
                });
            }
        }

        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    this.CurrentPage.PageDialogResult = DialogResult.Cancel;
                    ViewLocator.Back(1);
                });
            }
        }

        public IViewCommand ShowAppointCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The using block disposes the appointment form once its modal dialog returns,
                    // and only then does this page go back.
                    using (var appointPage = ViewLocatorFactory.GetViewLocator().GoWithForm(new Views.Pages.ChineseFoodAppointmentPage(new Appointment.ChineseFood.AppointmentViewModel())))
                    {
                        appointPage.ShowDialogEx();
                    }

                    this.ViewLocator.Back(1);
                });
            }
        }
    }
}
