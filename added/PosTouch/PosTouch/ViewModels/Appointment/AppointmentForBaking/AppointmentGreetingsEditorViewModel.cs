using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// The greetings editor of a cake order (AppointmentGreetingsEditorWindow): the greetings typed, or one of
    /// the store's enabled greetings (the system dictionary, in its sort order) taken with a tap. Confirm closes
    /// the window with true, the caller then takes Greetings. Held in no part; written from its callers
    /// (AppointmentDetailProductsPanel, AppointmentGreetingsEditorWindow).
    /// </summary>
    public class AppointmentGreetingsEditorViewModel : BaseWinFormViewModel<AppointmentGreetingsEditorViewModel>
    {
        private string greetings;

        public AppointmentGreetingsEditorViewModel(string currentGreetings, IEnumerable<BakingSystemDictDataModel> systemDicts)
        {
            greetings = currentGreetings;
            GreetingOptions = new ObservableCollection<BakingSystemDictDataModel>(
                (systemDicts ?? Enumerable.Empty<BakingSystemDictDataModel>()).OrderBy(o => o.SortOrder));
        }

        /// <summary>
        /// The window showing the editor while it is open (ShowDialog sets and clears it); kept as object so
        /// the view model loads without the WPF assemblies.
        /// </summary>
        public object AppointmentGreetingsEditorWindow { get; set; }

        public ObservableCollection<BakingSystemDictDataModel> GreetingOptions { get; private set; }

        public string Greetings
        {
            get { return greetings; }
            set
            {
                greetings = value;
                NotifyPropertyChanged(o => o.Greetings);
            }
        }

        /// <summary>Takes a greeting of the dictionary (its label) as the greetings.</summary>
        public IViewCommand SelectGreetingCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var dict = o as BakingSystemDictDataModel;
                    if (dict != null)
                    {
                        Greetings = dict.DictLabel;
                    }
                });
            }
        }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(o => CloseWindow(true)); }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(o => CloseWindow(false)); }
        }

        private void CloseWindow(bool result)
        {
            var window = AppointmentGreetingsEditorWindow as Window;
            if (window != null)
            {
                window.DialogResult = result;
            }
        }
    }
}
