/*
 * Hosts the retail ticket item view model in a modal editor window. ShowDialog sets the view model
 * as content, gives it a back-reference to the window for the dialog's lifetime, and defers its
 * Load until the window has loaded. A template selector shows either an add-pocket tile or a
 * normal pocket tile, chosen by the item's type.
 */
using Microsoft.Win32;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForCatering
{
    /// <summary>
    /// TicketItemEditor.xaml 的交互逻辑
    /// </summary>
    public partial class TicketItemEditorWindow : Window
    {
        public TicketItemEditorWindow()
        {
            InitializeComponent();
            this.PreviewKeyDown += new KeyEventHandler(TicketItemEditorWindow_PreviewKeyDown);
        }

        void TicketItemEditorWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox txtBox = Keyboard.FocusedElement as TextBox;
            }
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="ticketItemForRetailViewModel"></param>
        /// <returns></returns>
        public static bool? ShowDialog(TicketItemForRetailViewModel ticketItemForRetailViewModel)
        {
            try
            {
                // A new window is built on each call, so no state carries over between edits.
                TicketItemEditorWindow window = new TicketItemEditorWindow();
                window.pContent.Content = ticketItemForRetailViewModel;
                ticketItemForRetailViewModel.ticketItemWindow = window;
                // Load is queued at Loaded priority, so it runs after the window's content and
                // bindings are set up, not before ShowDialog starts.
                window.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ticketItemForRetailViewModel.Load();
                }), System.Windows.Threading.DispatcherPriority.Loaded);
                // ShowDialog blocks until the window closes and returns its DialogResult.
                return window.ShowDialog();
            }
            finally
            {
                // The back-reference is cleared in finally, so the view model never keeps a closed
                // window even if showing it throws.
                ticketItemForRetailViewModel.ticketItemWindow = null;
            }
        }
    }

    /// <summary>
    /// 口袋名称模板选择器，为口袋名称Panel绑定数据模板
    /// </summary>
    public class TicketItemPocketTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            // FindResource searches up from the container and throws if the key is not found, so
            // both templates must be defined in reachable resources.
            if (item is TicketItemPocketAddItemViewModel)
            {
                return element.FindResource("AddPocketForCatering") as DataTemplate;
            }
            else
            {
                return element.FindResource("NormalPocketForCatering") as DataTemplate;

            }
        }
    }
}
