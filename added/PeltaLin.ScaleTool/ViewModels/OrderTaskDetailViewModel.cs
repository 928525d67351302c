using PeltaLin.Core;
using System;

namespace PeltaLin.ScaleTool.ViewModels
{
    /// <summary>
    /// Detail of one order task, opened from the task list; the list updates FinishedDatetimeStr
    /// while the detail is shown and closes it through the return action.
    /// </summary>
    public class OrderTaskDetailViewModel : Bindable
    {
        private Action ReturnAction;

        public OrderTaskItemViewModel ItemViewModel { get; set; }

        private string finishedDatetimeStr;
        public string FinishedDatetimeStr
        {
            get { return finishedDatetimeStr; }
            set
            {
                finishedDatetimeStr = value;
                RaiseNotifyPropertyChanged("FinishedDatetimeStr");
            }
        }

        public OrderTaskDetailViewModel(OrderTaskItemViewModel itemViewModel, Action returnAction)
        {
            this.ItemViewModel = itemViewModel;
            this.ReturnAction = returnAction;
            this.finishedDatetimeStr = !itemViewModel.finishedDatetime.HasValue ? "" : itemViewModel.finishedDatetime.Value.ToString("yyyy/MM/dd HH:mm").Replace('-', '/');
        }

        public void ReturnToMain()
        {
            this.ReturnAction.Invoke();
        }
    }
}
