/*
 * Wraps one cloud discount-code task for display in a list, exposing its number, remark, date and
 * product count as ready-made text plus a visibility flag. CloudTaskViewModel creates one per
 * loaded task and calls ApplyFilter on every filter pass; IsVisible raises a change notification
 * only when the value actually flips.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    public class CloudTaskItemViewModel : Bindable
    {
        private bool isVisible = true;

        public CloudTaskItemViewModel(DiscountCodeTaskItem sourceTask)
        {
            SourceTask = sourceTask;
        }

        public DiscountCodeTaskItem SourceTask { get; private set; }

        public string TaskNo
        {
            get { return SourceTask.taskNo; }
        }

        public string Remark
        {
            get { return SourceTask.remark; }
        }

        public string ShowTitle
        {
            get
            {
                return string.IsNullOrWhiteSpace(Remark)
                    ? TaskNo
                    : string.Format("{0} {1}", TaskNo, Remark);
            }
        }

        public string TaskDateText
        {
            get
            {
                // A task without a date shows "-" instead of a yyyy.MM.dd value.
                var value = SourceTask.taskDateTime.HasValue
                    ? SourceTask.taskDateTime.Value.ToString("yyyy.MM.dd")
                    : "-";
                return string.Format(LocalizeExtensions.Localize("活动时间：{0}"), value);
            }
        }

        public string ProductCountText
        {
            get { return string.Format(LocalizeExtensions.Localize("商品数量：{0}"), SourceTask.totalProductCount); }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            private set
            {
                if (isVisible == value)
                {
                    return;
                }

                isVisible = value;
                RaiseNotifyPropertyChanged("IsVisible");
            }
        }

        internal void ApplyFilter(string searchKey)
        {
            // The match is a case-insensitive substring test on TaskNo only, and a blank key shows
            // every item. For example, the key "ab" matches task number "XAB12", while the remark
            // is never searched.
            IsVisible = string.IsNullOrWhiteSpace(searchKey)
                || TaskNo.IndexOf(searchKey, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
