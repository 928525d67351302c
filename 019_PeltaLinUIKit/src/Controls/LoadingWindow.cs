/*
 * Public entry point for showing a loading dialog while a Func<bool> runs. Callers either use a
 * static ShowDialog overload, or fill a Builder, call CreateWindow, and then call ShowDialog on
 * the result. The Builder holds the id, description, owner handle, control style and task.
 * ShowDialog refuses a second window for an id already in RunningLoadingWindows; otherwise
 * CreateLoadingWindow wraps a LoadingControl in an InternalLoadingWindow, whose constructor starts
 * the task. The result is the task's bool, or null when the task threw or the id was already open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using Form = System.Windows.Forms.Form;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 加载窗口。
    /// </summary>
    public class LoadingWindow
    {
        /// <summary>
        /// Registry of open loading windows keyed by id; both internal window classes add
        /// themselves in their constructors and remove themselves in OnClosed, and Close(id) looks
        /// windows up here.
        /// </summary>
        internal static readonly Dictionary<string, ILoadingWindow> RunningLoadingWindows = new Dictionary<string, ILoadingWindow>();

        private Builder _builder;

        /// <summary>
        /// 静态方法获取builder
        /// </summary>
        /// <returns></returns>
        public static Builder GetBuilder()
        {
            return new Builder();
        }

        public static bool? ShowDialog(Window owner, string description, Func<bool> task, string id = null,
            string loadingControlStyleKey = null)
        {
            // A null owner becomes IntPtr.Zero, which CreateLoadingWindow treats as no owner and
            // centres the window on screen.
            return ShowDialog(owner?.GetHandle() ?? IntPtr.Zero, description, task, id,
                loadingControlStyleKey);
        }

        public static bool? ShowDialog(Form owner, string description, Func<bool> task, string id = null,
            string loadingControlStyleKey = null)
        {
            return ShowDialog(owner?.Handle ?? IntPtr.Zero, description, task, id,
                loadingControlStyleKey);
        }

        public static bool? ShowDialog(IntPtr ownerHandle, string description, Func<bool> task, string id = null,
            string loadingControlStyleKey = null)
        {
            var builder = GetBuilder();
            // A null id passes through SetId, which replaces it with a fresh GUID, so each call
            // without an id gets its own window.
            builder.SetOwner(ownerHandle).SetDescription(description).SetTask(task).SetId(id)
                .SetLoadingControlStyle(loadingControlStyleKey);
            var loadingWindow = builder.CreateWindow();
            return loadingWindow.ShowDialog();
        }

        internal static void Close(string id)
        {
            ILoadingWindow window = null;
            // An unknown id does nothing; a null id makes TryGetValue throw ArgumentNullException.
            if (RunningLoadingWindows.TryGetValue(id, out window))
            {
                window.InternalClose();
            }
        }

        private LoadingWindow(Builder builder)
        {
            if (builder == null)
            {
                throw new ArgumentNullException();
            }

            _builder = builder;
        }

        public bool? ShowDialog()
        {
            if (!string.IsNullOrEmpty(_builder.Id))
            {
                // Returns null without showing anything while a window with this id is open, the
                // same value a throwing task gives.
                if (RunningLoadingWindows.ContainsKey(_builder.Id))
                {
                    return null; // 已经有了
                }
            }

            var loadingWindow = CreateLoadingWindow(_builder);
            return loadingWindow.InternalShowDialog();
        }

        private ILoadingWindow CreateLoadingWindow(Builder builder)
        {
            var loadingControl = new LoadingControl();
            loadingControl.Style = builder.LoadingControlStyle;
            loadingControl.Description = builder.Description;
            loadingControl.MinWidth = 150;
            loadingControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            loadingControl.VerticalAlignment = VerticalAlignment.Stretch;

            WindowEx window = null;
            // Constructing the window already registers its id and starts the task, so the task
            // runs before the style and owner below are applied.
            window = new InternalLoadingWindow(_builder.Id, builder.Task);

            var windowStyle = Application.Current.FindResource(Template.WindowEx_NoTitleBarStyle) as Style;
            if (windowStyle == null)
            {
                throw new Exception();
            }

            window.SetOwner(new BaseWindowOwner(builder.OwnerHandle ?? IntPtr.Zero));
            // The handle is Zero when no owner was set (OwnerHandle null) or a zero handle was
            // passed; then the window centres on screen.
            if (window.GetOwnerHandle() != IntPtr.Zero)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            window.Style = windowStyle;
            window.Content = loadingControl;

            var loadingWindow = window as ILoadingWindow;
            if (loadingWindow == null)
            {
                throw new Exception("实现错误");
            }
            return loadingWindow;
        }

        public class Builder
        {
            internal Builder()
            {
                Id = Guid.NewGuid().ToString();
                LoadingControlStyle = Application.Current.TryFindResource(DefaultStyle.LoadingControl) as Style;
                if (LoadingControlStyle == null)
                {
                    // The default LoadingControl style must exist in application resources; a
                    // missing one fails here, before any setter runs.
                    throw new Exception();
                }
            }

            internal string Id { get; private set; }

            public Builder SetId(string id)
            {
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                }
                Id = id;
                return this;
            }


            internal string Description { get; private set; }

            public Builder SetDescription(string description)
            {
                if (description == null)
                {
                    description = string.Empty;
                }
                Description = description;
                return this;
            }

            internal IntPtr? OwnerHandle { get; private set; }

            public Builder SetOwner(Window ownerWindow)
            {
                // A null window leaves any earlier owner in place, while SetOwner(IntPtr) always
                // overwrites, even with Zero.
                if (ownerWindow != null)
                {
                    OwnerHandle = ownerWindow.GetHandle();
                }
                return this;
            }

            public Builder SetOwner(Form ownerForm)
            {
                if (ownerForm != null)
                {
                    OwnerHandle = ownerForm.Handle;
                }
                return this;
            }

            public Builder SetOwner(IntPtr ownerHandle)
            {
                OwnerHandle = ownerHandle;
                return this;
            }

            [Obsolete]
            public Builder UseNoActivateWindow()
            {
                // Returns the builder unchanged; CreateLoadingWindow always builds an
                // InternalLoadingWindow.
                return this;
            }

            internal Style LoadingControlStyle { get; private set; }

            public Builder SetLoadingControlStyle(string loadingControlStyleKey)
            {
                // An empty key, or one that does not resolve to a Style, keeps the current style,
                // which is the constructor's default unless set earlier.
                if (!string.IsNullOrEmpty(loadingControlStyleKey))
                {
                    var s = Application.Current.TryFindResource(loadingControlStyleKey) as Style;
                    if (s != null)
                    {
                        LoadingControlStyle = s;
                    }
                }
                return this;
            }

            internal Func<bool> Task { get; private set; }

            public Builder SetTask(Func<bool> task)
            {
                Task = task;
                return this;
            }

            public LoadingWindow CreateWindow()
            {
                // Only keeps a reference to the builder; the window and task are created later in
                // ShowDialog, so setters called after this still take effect.
                return new LoadingWindow(this);
            }
        }
    }
}
