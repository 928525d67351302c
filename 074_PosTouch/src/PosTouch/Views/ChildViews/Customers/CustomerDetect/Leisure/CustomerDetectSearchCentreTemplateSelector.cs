/*
 * Selects the template for a CustomerDetectDetailViewModel by key from the container's resources:
 * "MinHeard" when PosClientContext.IsUseNewLeisure is set, otherwise "MaxHeard" if the item's page
 * window is maximized and "MinHeard" if it is not. Any other item yields null, which leaves the
 * choice to WPF's default.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerDetect.Leisure
{
    /// <summary>
    /// 会员概要界面切换模板
    /// </summary>
    public class CustomerDetectSearchCentreTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var classItem = container as System.Windows.FrameworkElement;

            if (item is ViewModels.Customers.CustomerDetectDetailViewModel)
            {
                // The new-leisure flag is checked before the window state, so it forces "MinHeard"
                // even on a maximized window.
                if (PeltaLin.Domain.Objects.PosClientContext.IsUseNewLeisure)
                {
                    return classItem.FindResource("MinHeard") as System.Windows.DataTemplate;
                }
                if ((item as ViewModels.Customers.CustomerDetectDetailViewModel).CurrentPage.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                {
                    return classItem.FindResource("MaxHeard") as System.Windows.DataTemplate;
                }
                else
                {
                    return classItem.FindResource("MinHeard") as System.Windows.DataTemplate;
                }
            }
            return null;
        }
    }
}
