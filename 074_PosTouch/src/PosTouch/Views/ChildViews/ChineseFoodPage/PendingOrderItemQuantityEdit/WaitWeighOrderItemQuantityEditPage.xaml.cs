/*
 * Code-behind for a WindowPage that, once loaded, focuses the first item row whose template holds
 * a TextBoxEx at a fixed visual-tree position. One button closes the page with DialogResult OK and
 * the other closes it without setting a result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit
{
    /// <summary>
    /// 等待称重单品数量编辑界面
    /// </summary>
    public partial class WaitWeighOrderItemQuantityEditPage : WindowPage
    {
        public WaitWeighOrderItemQuantityEditPage()
        {
            InitializeComponent();
            this.Loaded += WaitWeighOrderItemQuantityEditPage_Loaded;
        }

        private void WaitWeighOrderItemQuantityEditPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Rows are tried in order and the first match wins; a row whose container is not
            // generated yet yields null from ContainerFromIndex and is skipped.
            for (int i = 0; i < ProductItems.Items.Count; i++)
            {
                if (ProductItems.ItemContainerGenerator.ContainerFromIndex(i) is FrameworkElement element)
                {
                    var child = GetGridChildren(element);
                    if (child is TextBoxEx)
                    {
                        ((TextBoxEx)child).Focus();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Walks a fixed path: the first child, then that child's second child, then the first
        /// child twice more. It returns the element reached, or null if any step is not a
        /// FrameworkElement, so it depends on the item template's exact visual layout.
        /// </summary>
        private FrameworkElement GetGridChildren(FrameworkElement frameworkElement)
        {
            if (VisualTreeHelper.GetChildrenCount(frameworkElement) < 0)
                return null;
            var child = VisualTreeHelper.GetChild(frameworkElement, 0) as FrameworkElement;
            if (child != null)
            {
                child = VisualTreeHelper.GetChild(child, 1) as FrameworkElement;
                if (child != null)
                {
                    child = VisualTreeHelper.GetChild(child, 0) as FrameworkElement;
                    if (child != null)
                    {
                        child = VisualTreeHelper.GetChild(child, 0) as FrameworkElement;
                        return child;
                    }
                }
            }
            return null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = MessageBoxResult.OK;
            CloseWindow();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
