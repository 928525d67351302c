/*
 * Hosts the message center window, which shows one message component at a time in
 * ContentPlaceHolder, chosen from a toggle-button list or preselected through the constructor. The
 * constructor stores an optional component id and print-history state. SetPageData must supply the
 * view model before the window loads, because the preselected id is shown in OnLoaded through the
 * view model's Controller. When the controller cannot show a component,
 * DisplayMessageComponentViewEvent is raised so an event handler can supply the view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.MessageCenterModule.ViewModels;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.MessageCenterModule.Views
{
    public partial class MessageCenterView : WindowEx
    {
        MessageCenterViewModel _messageCenterViewModel;
        string _activatedMessageComponentId;
        /// <summary>
        /// Print-history filter handed to the controller; it is cleared after the print-history
        /// component is shown, so it applies to that display only.
        /// </summary>
        PrintState? _activatedPrintHistoryStatus;

        public MessageCenterView(string activatedMessageComponentId = null, PrintState? activatedPrintHistoryStatus = null)
        {
            InitializeComponent();
            if (SystemUIParameters.DefualtWindowState.HasValue)
            {
                WindowState = SystemUIParameters.DefualtWindowState.Value;
            }
            TitleBar.BackCommand = new ActionCommand(delegate()
            {
                this.Close();
            });
            RegisterShortcutKey();
            _activatedMessageComponentId = activatedMessageComponentId;
            _activatedPrintHistoryStatus = activatedPrintHistoryStatus;
        }

        void RegisterShortcutKey()
        {
            // The close shortcut is added when the window loads and removed when it unloads, so
            // the preview handler is attached only while the window is in the visual tree.
            this.ExecuteOneTimeTaskOnControlLoaded(delegate()
            {
                var closeKeyInfo = new PeltaLinShortcutKeyInfo(
                        HotKeyActionType.UI_GlobalHotKey_CloseWindow,
                        delegate()
                        {
                            this.Close();
                        });
                this.AddShortcutKeyPreview(closeKeyInfo);
                this.ExecuteOneTimeTaskOnControlUnloaded(delegate()
                {
                    this.RemoveShortcutKeyPreview(closeKeyInfo);
                });
            });
        }

        public void SetPageData(MessageCenterViewModel messageCenterViewModel)
        {
            if (messageCenterViewModel == null)
            {
                throw new ArgumentNullException("messageCenterViewModel");
            }
            _messageCenterViewModel = messageCenterViewModel;
            this.DataContext = _messageCenterViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            if (_activatedMessageComponentId != null)
            {
                ShowMessageComponentViewBy(_activatedMessageComponentId);
            }
            // The refresh task is not awaited, so OnLoaded returns without waiting for the counts.
            if (_messageCenterViewModel != null) _messageCenterViewModel.RefreshMessageCountAsync();
        }

        protected override void OnClosed()
        {
            // 性能優化，關閉時將右側內容的 Child 元素清空，令其可以被 GC 回收
            ContentPlaceHolder.Child = null;
            base.OnClosed();
        }

        void ShowContentClick(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as ToggleButton;
            // The null-conditional access means a sender that is not a ToggleButton, or whose
            // DataContext is not an IMessageComponent, is ignored.
            var messageComponent = toggleButton?.DataContext as IMessageComponent;
            if (messageComponent != null)
            {
                ShowMessageComponentViewBy(messageComponent.Id);
            }
        }

        private void ShowMessageComponentViewBy(string messageComponentId)
        {
            if (string.IsNullOrEmpty(messageComponentId))
            {
                throw new ArgumentException("messageComponentId");
            }
            // The previous child is kept so the Tag is changed only when one of the two paths
            // below actually replaced the content.
            var oldElement = ContentPlaceHolder.Child;
            // The controller gets a callback that places the view into ContentPlaceHolder;
            // returning false means it did not handle this id.
            if (!_messageCenterViewModel.Controller.ShowMessageComponentView(messageComponentId, _activatedPrintHistoryStatus, o => ContentPlaceHolder.Child = o))
            {
                var args = new DisplayMessageComponentViewEventArgs
                {
                    MessageComponentId = messageComponentId,
                    OwnerHandle = this.GetHandle()
                };
                DisplayMessageComponentViewEvent.Current.RaiseEvent(args);
                // Without a handler that sets MessageComponentView, the current content stays as
                // it was.
                if (args.MessageComponentView != null)
                {
                    ContentPlaceHolder.Child = args.MessageComponentView;
                }
            }
            if (ContentPlaceHolder.Child != oldElement)
            {
                ContentPlaceHolder.Tag = messageComponentId;
            }
            // For example, opening print history with a Failed state filters it once; any later
            // selection passes null.
            if (messageComponentId == "PeltaLin.MessageCenterModule.PrintHistory")
            {
                _activatedPrintHistoryStatus = null;
            }
        }
    }
}
