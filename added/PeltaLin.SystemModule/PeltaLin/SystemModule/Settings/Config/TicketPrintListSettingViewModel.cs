/*
 * Builds one TicketPrintDeviceItemViewModel per printer the repository returns and keeps the load
 * arguments. The printer list is read once, in the constructor, so later repository changes are
 * not picked up.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 小票打印设置 —— the ticket printers of this account (IClientPrinterRepository) for
    /// TicketPrintListSettingView, which saves each one.
    /// </summary>
    public class TicketPrintListSettingViewModel : SettingGroupViewModel
    {
        /// <summary>
        /// The parameterless form leaves Args null.
        /// </summary>
        public TicketPrintListSettingViewModel() : this(null)
        {
        }

        public TicketPrintListSettingViewModel(SystemSettingLoadEventArgs args)
        {
            Args = args;
            // A missing repository or a null result from GetAll leaves an empty list instead of
            // throwing.
            var printers = ObjectsContainer.GetObject<IClientPrinterRepository>(false)?.GetAll();
            TicketPrintDeviceItemViewModels = new ObservableCollection<TicketPrintDeviceItemViewModel>(
                (printers ?? Enumerable.Empty<ClientPrinter>()).Select(o => new TicketPrintDeviceItemViewModel(o)));
        }

        public SystemSettingLoadEventArgs Args { get; private set; }

        public ObservableCollection<TicketPrintDeviceItemViewModel> TicketPrintDeviceItemViewModels { get; private set; }
    }
}
