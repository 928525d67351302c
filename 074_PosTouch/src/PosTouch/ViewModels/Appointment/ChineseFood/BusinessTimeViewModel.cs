/*
 * Wraps one business time slot, with its appointment count and remaining table count, for display
 * and selection. The constructor stores the slot and both counts. BusinessTimeName and TimeRange
 * build display text from the slot and return empty text when it is null. Only IsSelected raises a
 * change notification, so changing the slot or counts after binding does not refresh views.
 * SelectCommand passes a click, with this instance, to the SelectionAction callback that the owner
 * assigns.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    /// <summary>
    /// 营业时段展示模型
    /// </summary>
    public class BusinessTimeViewModel : BaseWinFormViewModel<BusinessTimeViewModel>
    {
        private BusinessTimeSelectionAction _selectionAction = null;
        private bool _isSelected = false;

        /// <summary>
        /// 预约点击事件
        /// </summary>
        public BusinessTimeSelectionAction SelectionAction { get => _selectionAction; set => _selectionAction = value; }

        public BusinessTimeViewModel(AppointmentViewModel appointmentViewModel, UserBusinessTime businessTime, int orderCount, int remainingCount)
        {
            this.BusinessTime = businessTime;
            this.OrderCount = orderCount;
            this.RemainingCount = remainingCount;
        }

        /// <summary>
        /// 营业时段
        /// </summary>
        public UserBusinessTime BusinessTime { get; set; }

        /// <summary>
        /// 预约单数
        /// </summary>
        public int OrderCount { get; set; }

        /// <summary>
        /// 剩余桌位
        /// </summary>
        public int RemainingCount { get; set; }

        /// <summary>
        /// 时段名称
        /// </summary>
        public string BusinessTimeName
        {
            get
            {
                // Falls back to empty text when there is no slot or the slot has no name, so
                // bindings never receive null.
                return BusinessTime?.Name ?? "";
            }
        }

        /// <summary>
        /// 时间范围
        /// </summary>
        public string TimeRange
        {
            get
            {
                if (BusinessTime == null)
                {
                    return "";
                }

                //-1 默认全天
                if (BusinessTime.Uid == -1)
                {
                    return "全天";
                }

                // For example, a slot from 11:30 to 14:00 yields "11:30-14:00", because HH gives
                // the 24-hour hour.
                return string.Format("{0}-{1}", BusinessTime.BeginTime.ToString("HH:mm"), BusinessTime.EndTime.ToString("HH:mm"));
            }
        }

        /// <summary>
        /// 是否已选定该时段
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }

        /// <summary>
        /// 预约命令
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                // A new command is built on each read. It does nothing until SelectionAction has
                // been set, so the owner must assign the callback before clicks have any effect.
                return new ActionCommand(obj =>
                {
                    if (_selectionAction == null)
                    {
                        return;
                    }

                    _selectionAction(this);
                });
            }
        }

        /// <summary>
        /// 预约点击事件
        /// </summary>
        /// <param name="selectedBusinessTime"></param>
        public delegate void BusinessTimeSelectionAction(BusinessTimeViewModel selectedBusinessTime);
    }
}
