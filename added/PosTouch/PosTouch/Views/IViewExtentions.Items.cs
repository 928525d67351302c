using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using PosTouch.Views;

namespace PosTouch
{
    public static partial class IViewExtentions
    {
        /// <summary>
        /// Shows the items of a view model's list in a Windows Forms panel: one TView per item, bound to it, in list
        /// order. The panel is filled again when the view model raises the change of the list property or the list
        /// (an observable collection) changes; the views it held are removed, and disposed when disposeOldViews is
        /// set. The handlers go with the owner's bindings (DisposeBindings).
        /// </summary>
        public static void CreateItemsBinding<TView, TViewModel, TItemViewModel>(this object owner, object panel, TViewModel viewModel,
            Expression<Func<TViewModel, IEnumerable<TItemViewModel>>> items, bool disposeOldViews = false)
            where TView : IWinFormView, new()
        {
            var container = panel as Control;
            if (container == null || viewModel == null || items == null)
            {
                return;
            }
            var getItems = items.Compile();
            var propertyName = (items.Body as MemberExpression)?.Member.Name;
            INotifyCollectionChanged observed = null;
            NotifyCollectionChangedEventHandler collectionHandler = null;

            Action render = null;
            render = () =>
            {
                if (container.IsDisposed)
                {
                    return;
                }
                var list = getItems(viewModel);
                if (observed != null)
                {
                    observed.CollectionChanged -= collectionHandler;
                }
                observed = list as INotifyCollectionChanged;
                if (observed != null)
                {
                    observed.CollectionChanged += collectionHandler;
                }
                container.SuspendLayout();
                var old = new List<Control>();
                foreach (Control control in container.Controls)
                {
                    old.Add(control);
                }
                container.Controls.Clear();
                if (disposeOldViews)
                {
                    old.ForEach(o => o.Dispose());
                }
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        var view = new TView();
                        view.ViewBinding(item);
                        if (view is Control control)
                        {
                            container.Controls.Add(control);
                        }
                    }
                }
                container.ResumeLayout(true);
            };
            collectionHandler = (sender, e) => RunOnControl(container, render);
            render();

            var notifying = viewModel as INotifyPropertyChanged;
            if (notifying != null && propertyName != null)
            {
                PropertyChangedEventHandler propertyHandler = (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
                    {
                        RunOnControl(container, render);
                    }
                };
                notifying.PropertyChanged += propertyHandler;
                owner.AutoDisposable(() => notifying.PropertyChanged -= propertyHandler);
            }
            owner.AutoDisposable(() =>
            {
                if (observed != null)
                {
                    observed.CollectionChanged -= collectionHandler;
                }
            });
        }

        /// <summary>
        /// Runs action each time viewModel raises the change of propertyName (on the control's thread when the owner
        /// is a Windows Forms control), and once at once when runNow is set. The handler goes with the owner's
        /// bindings (DisposeBindings).
        /// </summary>
        public static void DataTrigger<TViewModel>(this object owner, TViewModel viewModel, string propertyName, Action action, bool runNow = false)
            where TViewModel : INotifyPropertyChanged
        {
            if (viewModel == null || action == null)
            {
                return;
            }
            var control = owner as Control;
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == propertyName)
                {
                    if (control != null)
                    {
                        RunOnControl(control, action);
                    }
                    else
                    {
                        action();
                    }
                }
            };
            viewModel.PropertyChanged += handler;
            owner.AutoDisposable(() => viewModel.PropertyChanged -= handler);
            if (runNow)
            {
                action();
            }
        }

        /// <summary>
        /// CreateEventBinding for a view that names itself as well (view.CreateEventBinding(view, control, ...)): the
        /// handler goes with the view's bindings.
        /// </summary>
        public static void CreateEventBinding(this object owner, object view, object control, PeltaLin.ControlEventSource eventSource, System.Windows.Input.ICommand command, object parameter = null)
        {
            (view ?? owner).CreateEventBinding(control, eventSource, command, parameter);
        }

        private static void RunOnControl(Control control, Action action)
        {
            if (control.IsHandleCreated && control.InvokeRequired)
            {
                control.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
