using System;
using System.ComponentModel;

namespace PosTouch
{
    public static partial class IViewExtentions
    {
        /// <summary>
        /// DataTrigger with a condition: each time viewModel raises the change of propertyName (and
        /// at once when runNow is set), trueAction runs when the condition holds for the view model,
        /// falseAction when it does not.
        /// </summary>
        public static void DataTrigger<TViewModel>(this object owner, TViewModel viewModel, string propertyName, Func<TViewModel, bool> condition,
            Action trueAction, Action falseAction, bool runNow = false)
            where TViewModel : INotifyPropertyChanged
        {
            if (condition == null)
            {
                return;
            }
            owner.DataTrigger(viewModel, propertyName, () =>
            {
                if (condition(viewModel))
                {
                    trueAction?.Invoke();
                }
                else
                {
                    falseAction?.Invoke();
                }
            }, runNow);
        }
    }
}
