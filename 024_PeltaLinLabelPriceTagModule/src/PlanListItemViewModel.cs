/*
 * Holds one production plan row for the plan list and ties its selection to the parent list, so
 * selecting a row lets ScreenPlanListViewModel clear every other selected row.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.LabelPriceTagModule
{
    public class PlanListItemViewModel : Bindable
    {
        /// <summary>
        /// Sets the field directly, so the initial selection neither calls the parent nor raises a
        /// change notification.
        /// </summary>
        public PlanListItemViewModel(bool isSelect)
        {
            this.isSelected = isSelect;
        }

        public long Uid { get; set; }

        public string OrderNo { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string State { get; set; }

        public string Remark { get; set; }

        public string ShowTitle { get; set; }

        public string ShowContent { get; set; }

        public ScreenPlanListViewModel ParentModel { get; set; }

        public List<ProductPlanListItem> PlanItemList { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;

                // Runs before the notification. When the parent deselects other rows, their
                // setters call back with false, which does nothing there.
                this.ParentModel?.AddToStockFlowDic(value, this.Uid, this.OrderNo);

                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

    }
}
