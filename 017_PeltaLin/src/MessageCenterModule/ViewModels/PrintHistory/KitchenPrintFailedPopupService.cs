/*
 * Shows a single kitchen-print-failure overlay window on a dedicated background STA thread.
 * ShowOrReplace first asks a coordinator, under a lock, whether the request may be shown. It then
 * sends window creation, the view-model update and display to that thread. The popup's ignore and
 * view-tasks buttons call back into this class, which updates the coordinator and hides the
 * window. The dispatcher thread starts on first use, and the view model and window are built once
 * and reused until the window closes.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;

namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    internal class KitchenPrintFailedPopupService
    {
        /// <summary>
        /// Created eagerly when the type is first used; every caller goes through Instance and
        /// shares the same syncRoot, coordinator and popup thread.
        /// </summary>
        private static readonly KitchenPrintFailedPopupService instance = new KitchenPrintFailedPopupService();
        private readonly object syncRoot = new object();
        private readonly KitchenPrintFailedPopupCoordinator coordinator = new KitchenPrintFailedPopupCoordinator();
        private Dispatcher popupDispatcher;
        private KitchenPrintFailedPopupViewModel viewModel;
        private KitchenPrintFailedOverlayWindow overlayWindow;

        public static KitchenPrintFailedPopupService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Only the coordinator check runs under syncRoot. The window work is queued afterwards and
        /// runs outside the lock. When CanShow refuses, nothing is updated or shown.
        /// </summary>
        public void ShowOrReplace(KitchenPrintFailedPopupRequest request)
        {
            lock (syncRoot)
            {
                if (!coordinator.CanShow(request))
                {
                    return;
                }
            }

            RunOnPopupThread(() =>
            {
                // Running inside RunOnPopupThread means the window and view model are created by
                // the popup thread's dispatcher and are only touched there.
                EnsurePopupWindow();
                viewModel.Update(request);
                overlayWindow.ShowWindow();
            });
        }

        public void CloseCurrent()
        {
            RunOnPopupThread(HideOverlayWindow);
        }

        private void EnsurePopupWindow()
        {
            if (viewModel == null)
            {
                viewModel = new KitchenPrintFailedPopupViewModel(OnIgnoreCurrent, OnViewPrintTasks);
            }

            if (overlayWindow == null)
            {
                overlayWindow = new KitchenPrintFailedOverlayWindow(viewModel);
                // Clearing the field on Closed makes the next EnsurePopupWindow build a fresh
                // window around the existing view model, instead of reusing a closed one.
                overlayWindow.Closed += (sender, args) =>
                {
                    overlayWindow = null;
                };
            }
        }

        private void OnIgnoreCurrent()
        {
            lock (syncRoot)
            {
                // The coordinator is updated under the lock before the window is hidden, so a
                // later ShowOrReplace already sees the request as ignored.
                coordinator.IgnoreCurrent();
            }

            HideOverlayWindow();
        }

        private void OnViewPrintTasks()
        {
            lock (syncRoot)
            {
                coordinator.CloseCurrent();
            }

            HideOverlayWindow();

            // The message-center event is raised through PeltalinApplication.BeginInvoke, not on
            // the popup thread.
            PeltalinApplication.BeginInvoke(() =>
            {
                var @event = MessageCenterModuleEvent.Current;
                var eventArgument = new MessageCenterModuleEventArgs
                {
                    OwnerHandle = MenuRegisterManager.GetOwnerHandle(),
                    ActivatedMessageComponentId = "PeltaLin.MessageCenterModule.PrintHistory",
                    ActivatedPrintHistoryStatus = PrintState.Fail
                };
                // The event names the print-history component and the failed print state, with the
                // owner handle taken from MenuRegisterManager.
                @event.RaiseEvent(eventArgument);
            });
        }

        private void HideOverlayWindow()
        {
            if (overlayWindow != null)
            {
                overlayWindow.HideWindow();
            }
        }

        private void RunOnPopupThread(Action action)
        {
            EnsurePopupDispatcher();

            // When the caller is already on the popup thread, the action runs at once. Otherwise
            // it is queued with BeginInvoke and the caller does not wait for it.
            if (popupDispatcher.CheckAccess())
            {
                action();
                return;
            }

            popupDispatcher.BeginInvoke(action);
        }

        private void EnsurePopupDispatcher()
        {
            // This is a fast path without the lock. The check is repeated inside the lock so that
            // two racing callers cannot start two threads.
            if (popupDispatcher != null)
            {
                return;
            }

            lock (syncRoot)
            {
                if (popupDispatcher != null)
                {
                    return;
                }

                // The new thread sets popupDispatcher itself. The event makes the caller wait
                // until that happens, so popupDispatcher is non-null when this method returns.
                var dispatcherReady = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    popupDispatcher = Dispatcher.CurrentDispatcher;
                    popupDispatcher.UnhandledException += PopupDispatcherUnhandledException;
                    dispatcherReady.Set();
                    Dispatcher.Run();
                });
                // WPF windows need an STA thread. IsBackground lets the process exit while
                // Dispatcher.Run is still looping.
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                dispatcherReady.WaitOne();
            }
        }

        private static void PopupDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LoggerFactory.GetLogger().ErrorAsync("厨打失败弹窗线程异常", e.Exception);
            // Marking the exception handled after logging keeps the popup dispatcher running, so
            // later popups can still be shown.
            e.Handled = true;
        }
    }
}
