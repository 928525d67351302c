/*
 * Builds one row view model per printer from the user printer repository, kept in an observable
 * collection the view binds to; the load arguments are stored as Args.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 厨打设置 —— the kitchen printers of this account (IUserPrinterRepository) for
    /// KitchenPrintListSettingView; the view refreshes their state while shown and saves each one.
    /// </summary>
    public class KitchenPrintListSettingViewModel : SettingGroupViewModel
    {
        /// <summary>
        /// Passes null load arguments, so a model made this way has Args null.
        /// </summary>
        public KitchenPrintListSettingViewModel() : this(null)
        {
        }

        public KitchenPrintListSettingViewModel(SystemSettingLoadEventArgs args)
        {
            Args = args;
            // The ?. here and the ?? below turn a missing repository or a null GetAll result into
            // an empty collection instead of an exception.
            var printers = ObjectsContainer.GetObject<IUserPrinterRepository>(false)?.GetAll();
            KitchenPrintDeviceItemViewModels = new ObservableCollection<KitchenPrintDeviceItemViewModel>(
                (printers ?? Enumerable.Empty<Domain.Objects.UserPrinter>()).Select(o => new KitchenPrintDeviceItemViewModel(o)));
        }

        public SystemSettingLoadEventArgs Args { get; private set; }

        public ObservableCollection<KitchenPrintDeviceItemViewModel> KitchenPrintDeviceItemViewModels { get; private set; }
    }
}
