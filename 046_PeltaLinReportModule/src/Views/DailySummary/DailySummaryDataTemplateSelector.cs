/*
 * Picks a data template for each daily-summary detail row by its Type: SINGLE rows get
 * SingleDataTemplate and MULTIPLE rows get MutiltyDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.ReportModule.ViewModels.DailySummary;

namespace PeltaLin.ReportModule.Views.DailySummary;

public class DailySummaryDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate MutiltyDataTemplate { get; set; }

    public DataTemplate SingleDataTemplate { get; set; }

    /// <summary>
    /// Any other Type value, or an item that is not a DailySummaryDetail, returns null, and WPF
    /// then falls back to its default template lookup.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is DailySummaryDetail dailySummaryDetail)
        {
            if (dailySummaryDetail.Type == DailySummaryDetailType.SINGLE)
            {
                return SingleDataTemplate;
            }
            if (dailySummaryDetail.Type == DailySummaryDetailType.MULTIPLE)
            {
                return MutiltyDataTemplate;
            }
            return null;
        }
        return null;
    }
}
