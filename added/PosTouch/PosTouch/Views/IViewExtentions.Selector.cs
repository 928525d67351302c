using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using PosTouch.Views;

namespace PosTouch
{
    public static partial class IViewExtentions
    {
        /// <summary>
        /// Shows the items of a view model's list in a Windows Forms panel with the view a selector gives for
        /// each item (bound to it, in list order); the panel is filled again when the view model raises the change
        /// of the list property. The views it held are removed, and disposed when disposeOldViews is set.
        /// </summary>
        public static void CreateItemsBinding<TViewModel, TItemViewModel>(this object owner, object panel, TViewModel viewModel,
            Expression<Func<TViewModel, IEnumerable<TItemViewModel>>> items, IDataTemplateSelector selector, bool disposeOldViews = false)
        {
            var container = panel as Control;
            if (container == null || viewModel == null || items == null || selector == null)
            {
                return;
            }
            var getItems = items.Compile();
            var propertyName = (items.Body as MemberExpression)?.Member.Name;
            Action render = () =>
            {
                if (container.IsDisposed)
                {
                    return;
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
                var list = getItems(viewModel);
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        var view = selector.GetView(item);
                        if (view == null)
                        {
                            continue;
                        }
                        view.ViewBinding(item);
                        if (view is Control control)
                        {
                            container.Controls.Add(control);
                        }
                    }
                }
                container.ResumeLayout(true);
            };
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
        }

        /// <summary>
        /// The same as CreateItemsBinding(panel, viewModel, items) for a view that names itself as the owner of
        /// the binding (EditDomainContentView: this.CreateItemsBinding(this, panel, ...)).
        /// </summary>
        public static void CreateItemsBinding<TView, TViewModel, TItemViewModel>(this object owner, object view, object panel, TViewModel viewModel,
            Expression<Func<TViewModel, IEnumerable<TItemViewModel>>> items, bool disposeOldViews = false)
            where TView : IWinFormView, new()
        {
            (view ?? owner).CreateItemsBinding<TView, TViewModel, TItemViewModel>(panel, viewModel, items, disposeOldViews);
        }
    }
}
