using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.Core;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The guider picker of a ticket item, shown in GuiderSelectForWpfPage (which sets CurrentPage) or in
    /// GuiderSelectWindowForPet (which sets window while it is open). The arrow keys move the selected guider
    /// (Previous, Next) and Enter runs SureCommand, which closes the picker with OK.
    /// </summary>
    public class TicketItemGuiderMultiSelectViewModel : BaseWinFormViewModel<TicketItemGuiderMultiSelectViewModel>
    {
        private ObservableCollection<TicketItemGuiderItemViewModel> guiderItemViewModels = new ObservableCollection<TicketItemGuiderItemViewModel>();

        /// <summary>
        /// The dialog window showing this picker, while GuiderSelectWindowForPet.ShowDialog has it open.
        /// </summary>
        public Window window { get; set; }

        public ObservableCollection<TicketItemGuiderItemViewModel> GuiderItemViewModels
        {
            get { return guiderItemViewModels; }
            set { guiderItemViewModels = value; NotifyPropertyChanged(o => o.GuiderItemViewModels); }
        }

        /// <summary>
        /// Selects the guider before the selected one (the last one when none is selected); stays on the first.
        /// </summary>
        public void Previous()
        {
            int index = SelectedIndex();
            Select(index < 0 ? GuiderItemViewModels.Count - 1 : index - 1);
        }

        /// <summary>
        /// Selects the guider after the selected one (the first one when none is selected); stays on the last.
        /// </summary>
        public void Next()
        {
            int index = SelectedIndex();
            Select(index < 0 ? 0 : index + 1);
        }

        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (window != null)
                    {
                        window.DialogResult = true;
                        return;
                    }
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = DialogResult.OK;
                        CurrentPage.Back();
                    }
                });
            }
        }

        private int SelectedIndex()
        {
            return GuiderItemViewModels.IndexOf(GuiderItemViewModels.FirstOrDefault(o => o.IsSelected));
        }

        private void Select(int index)
        {
            if (GuiderItemViewModels.Count == 0)
            {
                return;
            }
            index = System.Math.Max(0, System.Math.Min(index, GuiderItemViewModels.Count - 1));
            for (int i = 0; i < GuiderItemViewModels.Count; i++)
            {
                GuiderItemViewModels[i].IsSelected = i == index;
            }
        }
    }
}
