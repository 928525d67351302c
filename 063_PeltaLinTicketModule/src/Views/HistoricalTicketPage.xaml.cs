/*
 * Hosts the historical ticket list inside a window page. SetPageData takes the view model, picks
 * the action bar for the current ticket operation and starts listening to the ticket selector.
 * After that, OnLoaded hands the hosting window to the message controller and starts the selector.
 * While the selector reports IsSearching, one loading overlay stays open, tracked by
 * _loadingViewId. Button handlers open a lazily built settings panel, raise the abnormal-ticket
 * and place-order events, and refresh the selector after an additional order.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.Domain.Objects;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Services;
namespace PeltaLin.TicketModule.Views
{
    public partial class HistoricalTicketPage : WindowPage
    {
        private SettingsView _settingsView;
        private TicketPageViewModel3 _ticketPageViewModel;
        /// <summary>
        /// Id of the loading overlay that is open, or null when none is shown; it keeps the overlay
        /// from being opened twice or closed twice.
        /// </summary>
        private string _loadingViewId;
        public HistoricalTicketPage()
        {
            InitializeComponent();
            // The back button closes the hosting window rather than navigating inside it.
            TitleBar.BackCommand = new ActionCommand(() =>
            {
                this.CloseWindow();
            });
            // The additional-order button is made visible only in the catering industry version;
            // in other versions it keeps its XAML visibility.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
            {
                this.AdditionalOrderButton.Visibility = Visibility.Visible;
            }
        }

        internal void SetPageData(TicketPageViewModel3 ticketPageViewModel)
        {
            _ticketPageViewModel = ticketPageViewModel;
            // A null view model skips the bar setup and the subscription, but it is still assigned
            // as DataContext below.
            if (_ticketPageViewModel != null)
            {
                switch (_ticketPageViewModel.CurrentTicketOperation)
                {
                    case Domain.Events.TicketOperateEnum.SelectTicket:
                        this.BarContainer.Child = new SelectTicketBarView();
                        // Selecting a ticket also hides the settings button, besides swapping the
                        // bar.
                        this.ShowSettingsButton.Visibility = Visibility.Collapsed;
                        break;
                    case TicketOperateEnum.ReturnAndReplaceProduct:
                        this.BarContainer.Child = new ReturnAndReplaceProductBarView();
                        break;
                    default:
                        this.BarContainer.Child = new DefaultTicketOperationBarView();
                        break;
                }

                // Removing the handler before adding it means repeated calls with the same
                // selector still leave only one subscription, so the overlay logic runs once per
                // change.
                _ticketPageViewModel.CurrentTicketSelector.PropertyChanged -= this.TicketSelectorPropertyChanged;
                _ticketPageViewModel.CurrentTicketSelector.PropertyChanged += this.TicketSelectorPropertyChanged;
            }
            this.DataContext = _ticketPageViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Counts one historical-ticket visit each time the page loads.
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.HistoricalTicket, 1);
            if (_ticketPageViewModel != null)
            {
                // Messages from the view model are parented to the window that hosts this page.
                _ticketPageViewModel.MessageController?.SetOwner(Window.GetWindow(this));
                _ticketPageViewModel.CurrentTicketSelector?.OnPageLoaded();
            }
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            if (_ticketPageViewModel != null)
            {
                // Detaching on unload stops the selector's event from keeping this page reachable.
                _ticketPageViewModel.CurrentTicketSelector.PropertyChanged -= this.TicketSelectorPropertyChanged;
            }
        }

        private void ShowSettingsViewClick(object sender, RoutedEventArgs e)
        {
            if (_settingsView == null)
            {
                _settingsView = new SettingsView();
                // Spanning two rows lets the panel cover two grid rows of the root container.
                _settingsView.SetValue(Grid.RowSpanProperty, 2);
            }

            // WPF throws when an element that is already a child is added again, so the panel is
            // added once and reused on later clicks.
            if (!this.RootContainer.Children.Contains(_settingsView))
            {
                this.RootContainer.Children.Add(_settingsView);
            }

            _settingsView.Show();
        }

        private void ShowAbnormalTicketClick(object sender, RoutedEventArgs e)
        {
            // When the page has no current window, the owner handle falls back to IntPtr.Zero.
            var args = new AbnormalTicketEventArgs
            {
                OwnerHandle = this.CurrentWindow?.GetHandle() ?? IntPtr.Zero
            };

            AbnormalTicketEvent.Instance.RaiseEvent(args);
        }

        private void TicketSelectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSearching")
            {
                // PropertyChanged may arrive on a worker thread, so the loading overlay is opened
                // and closed only through the page's dispatcher.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if ((sender as TicketSelectorViewModel).IsSearching)
                    {
                        if (_loadingViewId == null)
                        {
                            _loadingViewId = this.LoadingView.Show("正在获取数据...");
                        }
                    }
                    else
                    {
                        if (_loadingViewId != null)
                        {
                            this.LoadingView.Close(_loadingViewId);
                            _loadingViewId = null;
                        }
                    }
                }));
            }
        }

        private void AdditionalOrderClick(object sender, RoutedEventArgs e)
        {
            var eventArgs = new HostClientEventArgs
            {
                AtionType = HostClientEventAtionType.PlaceOrder
            };
            new HostClientEvent().RaiseEvent(eventArgs);
            // The selector is refreshed right after the place-order event is raised; its result is
            // not awaited.
            this._ticketPageViewModel.CurrentTicketSelector.RefreshAsync();
        }
    }
}
