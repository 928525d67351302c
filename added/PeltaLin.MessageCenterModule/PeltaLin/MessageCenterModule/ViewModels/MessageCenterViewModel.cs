using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.MessageCenterModule.ViewModels.SystemMessage;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    /// <summary>
    /// The message centre window's view model: the module's own components (service reminders, print
    /// history, the system notice lists), the components other modules registered with the message
    /// centre service, and the controller that shows a component's view.
    /// </summary>
    public class MessageCenterViewModel : Bindable
    {
        public MessageCenterViewModel()
        {
            Controller = new MessageCenterController(this);

            ServiceReminderViewModel = new ServiceReminderViewModel();
            PrintHistoryViewModel = new PrintHistoryViewModel();
            BeverageDepositMessageViewModel = new BeverageDepositMessageViewModel();
            ProductOrderMessageViewModel = new ProductOrderMessageViewModel();
            SelfServiceOrderMessageViewModel = new SelfServiceOrderMessageViewModel();
            ProductArrivalMessageViewModel = new ProductArrivalMessageViewModel();
            AppointmentMessageViewModel = new AppointmentMessageViewModel();

            var components = new List<IMessageComponent>
            {
                ServiceReminderViewModel,
                PrintHistoryViewModel,
                BeverageDepositMessageViewModel,
                ProductOrderMessageViewModel,
                SelfServiceOrderMessageViewModel,
                ProductArrivalMessageViewModel,
                AppointmentMessageViewModel
            };
            // Components of other modules come after the module's own; an id already listed is not
            // added twice.
            var messageCenterService = InstanceFactory.Current.GetInstance<IMessageCenterService>();
            if (messageCenterService != null)
            {
                foreach (var component in messageCenterService.Get())
                {
                    if (component != null && components.All(o => o.Id != component.Id))
                    {
                        components.Add(component);
                    }
                }
            }
            MessageComponents = new ReadOnlyCollection<IMessageComponent>(components);
        }

        public MessageCenterController Controller { get; private set; }

        /// <summary>
        /// Every component of the window, in the order of the list on its left.
        /// </summary>
        public ReadOnlyCollection<IMessageComponent> MessageComponents { get; private set; }

        public ServiceReminderViewModel ServiceReminderViewModel { get; private set; }

        public PrintHistoryViewModel PrintHistoryViewModel { get; private set; }

        public BeverageDepositMessageViewModel BeverageDepositMessageViewModel { get; private set; }

        public ProductOrderMessageViewModel ProductOrderMessageViewModel { get; private set; }

        public SelfServiceOrderMessageViewModel SelfServiceOrderMessageViewModel { get; private set; }

        public ProductArrivalMessageViewModel ProductArrivalMessageViewModel { get; private set; }

        public AppointmentMessageViewModel AppointmentMessageViewModel { get; private set; }

        /// <summary>
        /// Opens the print history on the requested status (e.g. the failed jobs); no status keeps
        /// its current filter.
        /// </summary>
        public void ApplyActivatedPrintHistoryStatus(PrintState? status)
        {
            if (status.HasValue)
            {
                PrintHistoryViewModel.ApplyActivatedFilter(status.Value);
            }
        }

        /// <summary>
        /// Refreshes every component's count on a worker task; a component that fails is logged and
        /// the others still refresh.
        /// </summary>
        public Task RefreshMessageCountAsync()
        {
            var components = MessageComponents.ToList();
            return Task.Factory.StartNew(() =>
            {
                foreach (var component in components)
                {
                    try
                    {
                        component.RefreshMessageCount();
                    }
                    catch (System.Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("刷新消息数量失败", ex);
                    }
                }
            });
        }
    }
}
