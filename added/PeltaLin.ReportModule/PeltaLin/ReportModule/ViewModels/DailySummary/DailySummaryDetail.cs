using System.Collections.Generic;

namespace PeltaLin.ReportModule.ViewModels.DailySummary
{
    /// <summary>
    /// How a line of the daily summary is shown (DailySummaryDataTemplateSelector picks the template).
    /// </summary>
    public enum DailySummaryDetailType
    {
        /// <summary>
        /// One caption with its value.
        /// </summary>
        SINGLE,

        /// <summary>
        /// A caption over a list of lines (e.g. the totals per pay method).
        /// </summary>
        MULTIPLE,
    }

    /// <summary>
    /// A line of the daily summary window.
    /// </summary>
    public class DailySummaryDetail
    {
        public DailySummaryDetail(string title, string value)
        {
            Type = DailySummaryDetailType.SINGLE;
            Title = title;
            Value = value;
        }

        public DailySummaryDetail(string title, List<DailySummaryDetail> items)
        {
            Type = DailySummaryDetailType.MULTIPLE;
            Title = title;
            Items = items;
        }

        public DailySummaryDetailType Type { get; private set; }

        public string Title { get; private set; }

        public string Value { get; private set; }

        public List<DailySummaryDetail> Items { get; private set; }
    }
}
