/*
 * Keeps an appointment detail window and its chain of appointment owner windows minimizing and
 * restoring together, and remembers one minimized detail window in a static field so other code
 * can bring it back. When this window is minimized, it walks up the Owner chain while each owner
 * is an AppointmentListWindow or AppointmentTempView, records each owner's prior state and
 * minimizes it. Restoring or closing this window replays those records in reverse. A flag set
 * during these changes makes this window's StateChanged handler ignore them. The window also
 * follows DataContext changes so the current view model's RequestCloseWindow event closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    public partial class AppointmentDetailWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        /// <summary>
        /// Static, so it is shared by every instance and points at most at one window; an instance
        /// clears it only while it still points at that instance, so closing another detail window
        /// never drops it.
        /// </summary>
        private static AppointmentDetailWindow currentMinimizedWindow;
        /// <summary>
        /// The view model whose RequestCloseWindow is hooked; set by SubscribeViewModel and cleared
        /// when that same instance is unhooked.
        /// </summary>
        private AppointmentDetailViewModel currentViewModel;
        /// <summary>
        /// Owners this window minimized, nearest owner first, each with the state it had before;
        /// emptied after every restore.
        /// </summary>
        private readonly List<WindowStateRecord> minimizedAppointmentOwners = new List<WindowStateRecord>();
        /// <summary>
        /// True only inside the try blocks of the owner minimize and restore methods, and reset in
        /// finally so an exception cannot leave StateChanged permanently ignored.
        /// </summary>
        private Boolean isSyncingAppointmentOwnerState;

        public AppointmentDetailWindow()
        {
            InitializeComponent();

            DataContextChanged += AppointmentDetailWindow_DataContextChanged;
            Closed += AppointmentDetailWindow_Closed;
            StateChanged += AppointmentDetailWindow_StateChanged;
        }

        private void AppointmentDetailWindow_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching the old view model before attaching the new one means that, for example,
            // swapping A for B stops A from closing this window.
            UnsubscribeViewModel(e.OldValue as AppointmentDetailViewModel);
            SubscribeViewModel(e.NewValue as AppointmentDetailViewModel);
        }

        private void AppointmentDetailWindow_Closed(Object sender, EventArgs e)
        {
            // Owners are put back on close so they do not stay minimized once the detail window is
            // gone.
            ClearCurrentMinimizedWindow();
            RestoreAppointmentOwnerWindows();
            UnsubscribeViewModel(currentViewModel);
        }

        private void AppointmentDetailWindow_StateChanged(Object sender, EventArgs e)
        {
            if (isSyncingAppointmentOwnerState)
                return;

            if (WindowState == WindowState.Minimized)
            {
                // Normal and Maximized both fall to the else branch, so any restore clears the
                // static pointer and puts the owners back.
                currentMinimizedWindow = this;
                MinimizeAppointmentOwnerWindows();
            }
            else
            {
                ClearCurrentMinimizedWindow();
                RestoreAppointmentOwnerWindows();
            }
        }

        /// <summary>
        /// Returns true when the remembered window is still visible and a restore was run or
        /// queued; otherwise forgets it and returns false.
        /// </summary>
        public static Boolean RestoreCurrentMinimizedWindow()
        {
            AppointmentDetailWindow minimizedWindow = currentMinimizedWindow;
            if (minimizedWindow == null || !minimizedWindow.IsVisible)
            {
                currentMinimizedWindow = null;
                return false;
            }

            minimizedWindow.RestoreFromMinimizedState();
            return true;
        }

        private void RestoreFromMinimizedState()
        {
            if (!Dispatcher.CheckAccess())
            {
                // BeginInvoke returns at once, so from another thread the restore happens later on
                // the window's dispatcher thread.
                Dispatcher.BeginInvoke(new Action(RestoreFromMinimizedState));
                return;
            }

            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }

            Activate();
            // Turning Topmost on and straight back off raises the window above others without
            // leaving it pinned on top.
            Topmost = true;
            Topmost = false;
            Focus();
        }

        private void ClearCurrentMinimizedWindow()
        {
            if (ReferenceEquals(currentMinimizedWindow, this))
            {
                currentMinimizedWindow = null;
            }
        }

        private void MinimizeAppointmentOwnerWindows()
        {
            if (Owner == null)
                return;

            isSyncingAppointmentOwnerState = true;
            try
            {
                Window currentOwner = Owner;
                // The walk stops at the first owner of another type; for a detail window owned by
                // a TempView owned by a list window owned by a main window, the TempView and list
                // window are minimized and the main window is left alone.
                while (currentOwner != null && IsAppointmentOwnerWindow(currentOwner))
                {
                    // Owners already minimized are not recorded, so a later restore leaves them
                    // minimized.
                    if (currentOwner.WindowState != WindowState.Minimized)
                    {
                        minimizedAppointmentOwners.Add(new WindowStateRecord(currentOwner, currentOwner.WindowState));
                        currentOwner.WindowState = WindowState.Minimized;
                    }

                    currentOwner = currentOwner.Owner;
                }
            }
            finally
            {
                isSyncingAppointmentOwnerState = false;
            }
        }

        private void RestoreAppointmentOwnerWindows()
        {
            if (minimizedAppointmentOwners.Count == 0)
                return;

            isSyncingAppointmentOwnerState = true;
            try
            {
                // Reverse order restores the outermost owner first; an owner the user has already
                // restored keeps its current state.
                for (Int32 i = minimizedAppointmentOwners.Count - 1; i >= 0; i--)
                {
                    WindowStateRecord record = minimizedAppointmentOwners[i];
                    if (record.Window != null && record.Window.WindowState == WindowState.Minimized)
                    {
                        record.Window.WindowState = record.WindowState;
                    }
                }

                // Cleared so a later restore or close changes nothing further.
                minimizedAppointmentOwners.Clear();
            }
            finally
            {
                isSyncingAppointmentOwnerState = false;
            }
        }

        private static Boolean IsAppointmentOwnerWindow(Window window)
        {
            return window is AppointmentListWindow || window is AppointmentTempView;
        }

        private void SubscribeViewModel(AppointmentDetailViewModel viewModel)
        {
            currentViewModel = viewModel;
            if (currentViewModel != null)
            {
                currentViewModel.RequestCloseWindow += ViewModel_RequestCloseWindow;
            }
        }

        private void UnsubscribeViewModel(AppointmentDetailViewModel viewModel)
        {
            if (viewModel != null)
            {
                viewModel.RequestCloseWindow -= ViewModel_RequestCloseWindow;
            }

            // The field is only cleared when the view model being detached is the current one.
            if (ReferenceEquals(currentViewModel, viewModel))
            {
                currentViewModel = null;
            }
        }

        private void ViewModel_RequestCloseWindow()
        {
            // Close is marshalled to the dispatcher thread when the view model raises the event
            // from another thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(Close));
            }
            else
            {
                Close();
            }
        }

        private void HideAppointmentProductSelectorButton_Click(Object sender, RoutedEventArgs e)
        {
            // Does nothing when no view model is attached.
            if (currentViewModel != null)
            {
                currentViewModel.HideAppointmentProductSelector();
            }
        }

        /// <summary>
        /// Pairs an owner window with the state it had before it was minimized.
        /// </summary>
        private class WindowStateRecord
        {
            public WindowStateRecord(Window window, WindowState windowState)
            {
                Window = window;
                WindowState = windowState;
            }

            public Window Window { get; private set; }

            public WindowState WindowState { get; private set; }
        }
    }
}
