/*
 * Feeds electronic scale readings into the ElectScaleViewModel held in DataContext. It subscribes
 * to the scale change event on a background thread only while the control is visible, and drops
 * the subscription when the control is hidden or unloaded. Readings that arrive faster than the UI
 * dispatcher runs are coalesced. SetResult keeps only the newest reading and queues at most one
 * BeginInvoke. SetPendingResultOnCurrentDispatcher takes that reading and clears the flag, so the
 * next reading schedules a new dispatch.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data.Log;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerDisplayModule.Views
{
    public partial class ElectScaleView : UserControl
    {
        private ElectrionicScaleModuleChangeEvent eventSource = new ElectrionicScaleModuleChangeEvent();
        private readonly object scaleResultSync = new object();
        private ElectrionicScaleModuleChangeArgs pendingScaleResult;
        private bool isScaleResultScheduled;
        private bool hasSubscribeScaleChanged;

        public ElectScaleView()
        {
            InitializeComponent();
            this.IsVisibleChanged += ElectScaleView_IsVisibleChanged;
            this.Unloaded += ElectScaleView_Unloaded;
        }

        private void ElectScaleView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool visible = (bool)e.NewValue;
            // hasSubscribeScaleChanged tracks the subscription, so repeated visibility events
            // never add the handler twice.
            if (hasSubscribeScaleChanged == visible)
                return;

            if (visible)
            {
                eventSource.AddEventHandler(SetResult, ThreadOption.BackgroundThread, false, null);
            }
            else
            {
                eventSource.RemoveEventHandler(SetResult);
                ClearPendingScaleResult();
            }
            hasSubscribeScaleChanged = visible;
        }

        private void ElectScaleView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!hasSubscribeScaleChanged)
                return;

            eventSource.RemoveEventHandler(SetResult);
            hasSubscribeScaleChanged = false;
            ClearPendingScaleResult();
        }

        private void SetResult(ElectrionicScaleModuleChangeArgs scaleModuleChangeArgs)
        {
            lock (scaleResultSync)
            {
                pendingScaleResult = scaleModuleChangeArgs;
                // Example: three readings arrive before the dispatcher runs. The first schedules a
                // dispatch, the next two only overwrite the pending value, and that one dispatch
                // applies the third.
                if (isScaleResultScheduled)
                    return;
                isScaleResultScheduled = true;
            }

            this.Dispatcher.BeginInvoke(new System.Action(SetPendingResultOnCurrentDispatcher));
        }

        private void SetPendingResultOnCurrentDispatcher()
        {
            ElectrionicScaleModuleChangeArgs scaleModuleChangeArgs;
            lock (scaleResultSync)
            {
                scaleModuleChangeArgs = pendingScaleResult;
                pendingScaleResult = null;
                // The flag is reset under the same lock as the take, so a reading that arrives
                // right after schedules a fresh dispatch instead of being lost.
                isScaleResultScheduled = false;
            }
            // The value is null when the control was hidden or unloaded after the call was queued,
            // so nothing is applied.
            if (scaleModuleChangeArgs != null)
                SetResultOnCurrentDispatcher(scaleModuleChangeArgs);
        }

        private void ClearPendingScaleResult()
        {
            lock (scaleResultSync)
            {
                // The scheduled flag is left set. The already-queued dispatch finds null, applies
                // nothing and clears the flag itself.
                pendingScaleResult = null;
            }
        }

        private void SetResultOnCurrentDispatcher(ElectrionicScaleModuleChangeArgs scaleModuleChangeArgs)
        {
            var viewModel = DataContext as ElectScaleViewModel;
            viewModel?.SetResult(scaleModuleChangeArgs);
        }
    }
}
