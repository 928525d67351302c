/*
 * Lists message components and opens the message centre on the one clicked. The service reminder
 * comes first, then the message centre service's components.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.MessageCenterModule.Views
{
    /// <summary>
    /// The list of message components (the service reminders and those registered with the message
    /// centre service) with their counts; a click opens the message centre on that component.
    /// </summary>
    public partial class MessageComponentListView : UserControl
    {
        public MessageComponentListView()
        {
            InitializeComponent();
            var components = new List<IMessageComponent>();
            var serviceReminder = InstanceFactory.Current.GetInstance<IMessageComponent>("PeltaLin.MessageCenterModule.ViewModels.ServiceReminderViewModel");
            if (serviceReminder != null)
            {
                components.Add(serviceReminder);
            }
            var messageCenterService = InstanceFactory.Current.GetInstance<IMessageCenterService>();
            if (messageCenterService != null)
            {
                // Null entries are dropped, and an entry whose Id is already in the list is
                // skipped, so the service reminder is not shown twice.
                components.AddRange(messageCenterService.Get().Where(o => o != null && components.All(c => c.Id != o.Id)));
            }
            // Only components whose IsVisible is explicitly false are hidden. The list is built
            // once, when the control is constructed.
            ComponentList.ItemsSource = components.Where(o => o.IsVisible != false).ToList();
        }

        private void ComponentClick(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is its bound component, and clicks on elements
            // without one are ignored. The raised event carries the owner window handle and the
            // component's Id, which the message centre activates.
            var component = (sender as FrameworkElement)?.DataContext as IMessageComponent;
            if (component == null)
                return;
            MessageCenterModuleEvent.Current.RaiseEvent(new MessageCenterModuleEventArgs
            {
                OwnerHandle = MenuRegisterManager.GetOwnerHandle(),
                ActivatedMessageComponentId = component.Id
            });
        }
    }
}
