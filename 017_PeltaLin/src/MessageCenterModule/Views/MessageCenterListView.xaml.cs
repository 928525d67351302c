/*
 * Code-behind for the message center popup list, whose two buttons run the commands registered
 * under the web order message and arrival menu ids.
 */
using PeltaLin.Domain.Objects;
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.MessageCenterModule.Views
{
    /// <summary>
    /// MessageCenterListView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageCenterListView : UserControl
    {
        public MessageCenterListView()
        {
            InitializeComponent();
        }

        private void btnWebOrder_Click(object sender, RoutedEventArgs e)
        {
            // If that menu or its command is not registered, the null checks make the click do
            // nothing.
            MenuRegisterManager.GetMenuCommand(MenuIds.WebOrderMsg)?.Command?.Execute(null);
        }

        private void btnArrival_Click(object sender, RoutedEventArgs e)
        {
            MenuRegisterManager.GetMenuCommand(MenuIds.Arrival)?.Command?.Execute(null);
        }

    }
}
