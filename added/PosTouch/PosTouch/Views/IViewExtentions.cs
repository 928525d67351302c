using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PosTouch.Views;

namespace PosTouch
{
    /// <summary>
    /// What the screens' views share: data bindings of Windows Forms controls to view-model properties
    /// (CreateBinding) and control events to commands (CreateEventBinding), clean-up actions run when the
    /// view goes (AutoDisposable, DisposeBindings, DisposeView), and rendering a child view into a layout's
    /// area (DoRenderView). Named as its callers spell it (IViewExtentions.DoRenderView(...)).
    /// </summary>
    public static partial class IViewExtentions
    {
        private class Registrations
        {
            public readonly List<Tuple<Control, Binding>> Bindings = new List<Tuple<Control, Binding>>();
            public readonly List<Action> DisposeActions = new List<Action>();
        }

        private static readonly ConditionalWeakTable<object, Registrations> registrations = new ConditionalWeakTable<object, Registrations>();

        private static Registrations For(object owner)
        {
            return registrations.GetValue(owner, o =>
            {
                if (o is IComponent component)
                {
                    component.Disposed += (sender, e) => DisposeBindings(o);
                }
                return new Registrations();
            });
        }

        /// <summary>
        /// Binds control.propertyName to dataSource.dataMember. The control follows the view model; it
        /// writes back to it only when isDataSourceUpdate is set (on each change) or an update mode is given.
        /// </summary>
        public static Binding CreateBinding(this object owner, object control, string propertyName, object dataSource, string dataMember,
            bool formattingEnabled = false, DataSourceUpdateMode dataSourceUpdateMode = DataSourceUpdateMode.Never,
            object nullValue = null, string formatString = "", bool isDataSourceUpdate = false)
        {
            var target = control as Control;
            if (target == null || dataSource == null || string.IsNullOrEmpty(dataMember))
            {
                return null;
            }
            var mode = isDataSourceUpdate ? DataSourceUpdateMode.OnPropertyChanged : dataSourceUpdateMode;
            var binding = new Binding(propertyName, dataSource, dataMember, formattingEnabled || !string.IsNullOrEmpty(formatString), mode, nullValue, formatString ?? string.Empty);
            var existing = target.DataBindings[propertyName];
            if (existing != null)
            {
                target.DataBindings.Remove(existing);
            }
            target.DataBindings.Add(binding);
            For(owner).Bindings.Add(Tuple.Create(target, binding));
            return binding;
        }

        /// <summary>
        /// Runs command (with parameter) when the control raises the event, if the command can run then.
        /// The handler is removed with the owner's bindings (DisposeBindings).
        /// </summary>
        public static void CreateEventBinding(this object owner, object control, PeltaLin.ControlEventSource eventSource, System.Windows.Input.ICommand command, object parameter = null)
        {
            var target = control as Control;
            if (target == null || command == null)
            {
                return;
            }
            EventHandler handler = (sender, e) =>
            {
                if (command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            };
            switch (eventSource)
            {
                case PeltaLin.ControlEventSource.Click:
                    target.Click += handler;
                    owner.AutoDisposable(() => target.Click -= handler);
                    break;
                case PeltaLin.ControlEventSource.Load:
                    if (target is UserControl userControl)
                    {
                        userControl.Load += handler;
                        owner.AutoDisposable(() => userControl.Load -= handler);
                    }
                    else if (target is Form form)
                    {
                        form.Load += handler;
                        owner.AutoDisposable(() => form.Load -= handler);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs dispose when the owner's bindings are disposed (or the owner, a component, is disposed).
        /// </summary>
        public static void AutoDisposable(this object owner, Action dispose)
        {
            if (owner != null && dispose != null)
            {
                For(owner).DisposeActions.Add(dispose);
            }
        }

        /// <summary>
        /// Lets a view go: removes its bindings, runs its clean-up actions and disposes it (WindowsFormsHostView).
        /// </summary>
        public static void DisposeView(this IView view)
        {
            if (view == null)
            {
                return;
            }
            view.DisposeBindings();
            (view as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Removes the bindings the owner created and runs its clean-up actions, once.
        /// </summary>
        public static void DisposeBindings(this object owner)
        {
            if (owner == null || !registrations.TryGetValue(owner, out var registration))
            {
                return;
            }
            registrations.Remove(owner);
            foreach (var item in registration.Bindings)
            {
                item.Item1.DataBindings.Remove(item.Item2);
            }
            foreach (var action in registration.DisposeActions)
            {
                action();
            }
        }

        /// <summary>
        /// Releases a WPF view: its bindings and clean-up actions, its data context and its content.
        /// </summary>
        public static void DisposeWPFControl(this System.Windows.Controls.ContentControl control)
        {
            if (control == null)
            {
                return;
            }
            control.DisposeBindings();
            control.DataContext = null;
            control.Content = null;
        }

        /// <summary>
        /// Puts view into a layout's area (a WPF content control, decorator or panel, or a Windows Forms
        /// control) and binds it to viewModel.
        /// </summary>
        public static void DoRenderView(this ILayout layout, object area, IView view, IViewModel viewModel)
        {
            if (area == null || view == null)
            {
                return;
            }
            switch (area)
            {
                case System.Windows.Controls.ContentControl contentControl:
                    contentControl.Content = view;
                    break;
                case System.Windows.Controls.Decorator decorator:
                    decorator.Child = view as System.Windows.UIElement;
                    break;
                case System.Windows.Controls.Panel panel:
                    panel.Children.Clear();
                    if (view is System.Windows.UIElement element)
                    {
                        panel.Children.Add(element);
                    }
                    break;
                case Control control:
                    foreach (Control old in control.Controls)
                    {
                        old.Dispose();
                    }
                    control.Controls.Clear();
                    if (view is Control child)
                    {
                        child.Dock = DockStyle.Fill;
                        control.Controls.Add(child);
                    }
                    break;
            }
            view.ViewBinding(viewModel);
        }
    }
}
