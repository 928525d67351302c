/*
 * Picks the WPF template for a cashier summary item from its Type. 单项 gets SingleDataTemplate and
 * 多项 gets MutiltyDataTemplate. Any other Type, and any item that is not a
 * DailyCashiserSummariesDetail, gets null.
 */
using PosTouch.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.DailyCashiserSummariesPage
{
    public class DailyCashiserSummariesDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MutiltyDataTemplate { get; set; }
        public DataTemplate SingleDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DailyCashiserSummariesDetail)
            {
                DailyCashiserSummariesDetail model = item as DailyCashiserSummariesDetail;
                if (model.Type == DailyCashiserSummariesType.单项) return SingleDataTemplate;
                else if (model.Type == DailyCashiserSummariesType.多项) return MutiltyDataTemplate;
                // This covers Type values other than the two handled above.
                return null;
            }

            return null;
        }
    }
}
