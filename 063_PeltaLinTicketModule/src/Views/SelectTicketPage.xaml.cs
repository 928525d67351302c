/*
 * Hosts the ticket selection dialog. SetPageData binds a TicketPageViewModel3 and listens to its
 * current selector, so a loading overlay follows the selector's IsSearching flag. OnLoaded sets
 * the message owner window and tells the selector that the page is ready; OnWindowClosed detaches
 * the listener and removes any overlay. Confirm closes with OK only when the selected ticket's
 * details loaded without error, and every other close clears the selection, so callers see a
 * ticket only after a successful confirm.
 */
using System;
using System.ComponentModel;
using System.Windows;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// 订单选择界面
    /// </summary>
    public partial class SelectTicketPage : WindowPage
    {
        private TicketPageViewModel3 _ticketPageViewModel;
        /// <summary>
        /// Holds the id of the overlay currently shown, or null; this keeps at most one overlay
        /// open and lets the page close it later.
        /// </summary>
        private string _loadingViewId = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectTicketPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置视图
        /// </summary>
        /// <param name="ticketPageViewModel"></param>
        internal void SetPageData(TicketPageViewModel3 ticketPageViewModel)
        {
            _ticketPageViewModel = ticketPageViewModel;
            // Removing the handler before adding it stops a repeated call with the same selector
            // from attaching the handler twice.
            _ticketPageViewModel.CurrentTicketSelector.PropertyChanged -= TicketSelectorPropertyChanged;
            _ticketPageViewModel.CurrentTicketSelector.PropertyChanged += TicketSelectorPropertyChanged;
            DataContext = _ticketPageViewModel;
        }

        /// <summary>
        /// 选择器属性变化
        /// </summary>
        private void TicketSelectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TicketSelectorViewModel.IsSearching))
            {
                // Invoke runs the overlay work on the UI thread, since the flag may change on
                // another thread.
                Dispatcher.Invoke(new Action(() =>
                {
                    if ((sender as TicketSelectorViewModel).IsSearching)
                    {
                        if (_loadingViewId == null)
                        {
                            _loadingViewId = LoadingView.Show(LocalizeExtensions.Localize("正在获取数据..."));
                        }
                    }
                    else if (_loadingViewId != null)
                    {
                        LoadingView.Close(_loadingViewId);
                        _loadingViewId = null;
                    }
                }));
            }
        }

        /// <summary>
        /// loaded
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            if (_ticketPageViewModel != null)
            {
                _ticketPageViewModel.MessageController?.SetOwner(Window.GetWindow(this));
                _ticketPageViewModel.CurrentTicketSelector?.OnPageLoaded();
                // A search can already be running when the page loads, with no IsSearching change
                // to raise the overlay, so the overlay is shown here.
                if (_ticketPageViewModel.CurrentTicketSelector.IsSearching && _loadingViewId == null)
                {
                    _loadingViewId = LoadingView.Show(LocalizeExtensions.Localize("正在获取数据..."));
                }
            }
        }

        /// <summary>
        /// 窗口关闭后
        /// </summary>
        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            if (_ticketPageViewModel != null)
            {
                // Detaching the listener stops the selector from calling back into a closed page.
                _ticketPageViewModel.CurrentTicketSelector.PropertyChanged -= TicketSelectorPropertyChanged;
            }
            if (_loadingViewId != null)
            {
                LoadingView.Close(_loadingViewId);
                _loadingViewId = null;
            }
            // Any close other than Confirm's OK clears the selected ticket.
            if (DialogResult != MessageBoxResult.OK && _ticketPageViewModel != null)
            {
                _ticketPageViewModel.CurrentTicketSelector.CurrentTicket = null;
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            // If loading this ticket's details failed, the dialog stays open and shows a
            // five-second toast instead.
            if (_ticketPageViewModel?.CurrentTicketSelector?.CurrentTicket?.HasLoadDetailError == true)
            {
                Toast.Show(LocalizeExtensions.Localize("当前单据数据加载异常，请重新查询后再试！"), TimeSpan.FromSeconds(5), "Theme.ToastPresenter.IconTextStyle1");
                return;
            }
            DialogResult = MessageBoxResult.OK;
            CloseWindow();
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
