/*
 * Holds one order task row for the task grid. Its plain fields are copied from a repository
 * record, and display strings are derived from the two dates and operateType. A command hands the
 * row back to its owner through Action. Only ExecuteStatus raises change notification, so it is
 * the one column that updates live when a task's status changes.
 */
using PeltaLin.Core;
using System;

namespace PeltaLin.ScaleTool.ViewModels
{
    public class OrderTaskItemViewModel : Bindable
    {
        /// <summary>
        /// The owning list sets this callback when it builds the row. ShowDetailCommand calls it
        /// with this row, so it must be set before that command runs.
        /// </summary>
        public Action<OrderTaskItemViewModel> Action;

        public int SerialNumber { get; set; }

        public long uid { get; set; }

        public string OrderTaskNumber { get; set; }

        public long ruleUid { get; set; }
        public string scaleNumber { get; set; }
        public string scaleName { get; set; }
        public string brandName { get; set; }
        public string modelName { get; set; }
        public string ipAddress { get; set; }
        public string portNumber { get; set; }

        /// <summary>
        /// 0 覆盖更新 1 增量更新
        /// </summary>
        public int operateType { get; set; }

        public int priceType { get; set; }

        public int productNum { get; set; }

        public int finishedProductNum { get; set; }

        private int executeStatus;
        public int ExecuteStatus
        {
            get { return executeStatus; }
            set
            {
                executeStatus = value;
                RaiseNotifyPropertyChanged("ExecuteStatus");
            }
        }

        public string remark { get; set; }

        public DateTime? scheduleDatetime { get; set; }

        public DateTime? createDatetime { get; set; }

        public DateTime? finishedDatetime { get; set; }

        public string scheduleRemark { get; set; }

        /// <summary>
        /// In the format string '/' stands for the culture's date separator, so Replace turns a '-'
        /// separator back into a slash. When there is no value the result is an empty string.
        /// </summary>
        public string createDatetimeString
        {
            get
            {
                if (createDatetime.HasValue)
                {
                    return this.createDatetime.Value.ToString("yyyy/MM/dd HH:mm").Replace('-', '/');
                }
                return "";
            }
        }

        public string scheduleDatetimeString
        {
            get
            {
                if (scheduleDatetime.HasValue)
                {
                    return this.scheduleDatetime.Value.ToString("yyyy/MM/dd HH:mm").Replace('-', '/');
                }
                return "";
            }
        }

        public string OperateTypeString
        {
            get
            {
                // Any value other than 1, not just 0, shows as an overwrite update.
                return operateType == 1 ? "增量更新" : "覆盖更新";
            }
        }

        public IViewCommand ShowDetailCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    Action.Invoke(this);
                });
            }
        }
    }
}
