/*
 * Picks the header template from the header view model's type. NormalHeaderViewModel gets
 * "NormalHeader", and OperateHeaderViewModel gets "MergeHeader" or "DeleteHeader" according to its
 * ActionType. Everything else falls back to "NormalHeader".
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.LeisurePage
{
    /// <summary>
    /// Header切换模板
    /// </summary>
    public class LeisureHeaderTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var classItem = container as System.Windows.FrameworkElement;

            if (item is ViewModels.LeisurePage.NormalHeaderViewModel)
            {
                return classItem.FindResource("NormalHeader") as System.Windows.DataTemplate;
            }
            else if (item is ViewModels.LeisurePage.OperateHeaderViewModel)
            {
                var operateModel = item as ViewModels.LeisurePage.OperateHeaderViewModel;
                // Only Merge and Delete have their own templates; any other ActionType renders as
                // a normal header.
                if (operateModel.ActionType == ViewModels.LeisurePage.ActionType.Merge)
                {
                    return classItem.FindResource("MergeHeader") as System.Windows.DataTemplate;
                }
                else if (operateModel.ActionType == ViewModels.LeisurePage.ActionType.Delete)
                {
                    return classItem.FindResource("DeleteHeader") as System.Windows.DataTemplate;
                }
                else
                {
                    return classItem.FindResource("NormalHeader") as System.Windows.DataTemplate;
                }
            }
            // Reached for any other item type and also for a null item, since both "is" checks
            // fail on null.
            return classItem.FindResource("NormalHeader") as System.Windows.DataTemplate;
        }
    }
}
