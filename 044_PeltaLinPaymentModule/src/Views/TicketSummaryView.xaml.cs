/*
 * Shows a loading overlay while the AbnormalTicketViewModel bound as DataContext loads its
 * details. When DataContext changes, any overlay held for the old ticket is closed. The
 * PropertyChanged subscription then moves to the new ticket, but only if that ticket is not yet
 * Initialized. IsLoadingDetail turning true or false opens or closes the overlay, and the token
 * field keeps at most one overlay open from these handlers while serving as the handle used to
 * close it. Overlays open only while the view is loaded, so OnLoaded opens one for a load that
 * started earlier.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for TicketSummaryView.xaml
    /// </summary>
    public partial class TicketSummaryView : PeltaLin.UIKit.Controls.UserControlEx
    {
        #region Constructors

        public TicketSummaryView()
        {
            this.InitializeComponent();

            // Subscribed in the constructor, so the first DataContext assignment is already
            // handled.
            this.DataContextChanged += DataContextChangedHandler;
        }

        #endregion Constructors

        private void DataContextChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is AbnormalTicketViewModel oldTicketViewModel)
            {
                oldTicketViewModel.PropertyChanged -= this.TicketViewModelPropertyChanged;
                // The overlay belongs to the outgoing ticket, so it is closed and the token
                // dropped before the new ticket is looked at.
                if (this._loadingViewToken != null)
                {
                    LoadingView.Close(this._loadingViewToken);
                    this._loadingViewToken = null;
                }
            }

            if (e.NewValue is AbnormalTicketViewModel TicketViewModel)
            {
                // A ticket that is already Initialized gets no subscription and no overlay.
                if (TicketViewModel.Initialized == false)
                {
                    if (this.IsLoaded == true)
                    {
                        // While loaded, an uninitialized ticket opens the overlay as soon as it is
                        // assigned, whatever its IsLoadingDetail; IsLoadingDetail turning false
                        // closes it.
                        this._loadingViewToken = LoadingView.Show("系统正在查询订单详情，请稍后...".Localize(), loadingControlStyleKey: "Theme.LoadingControl.Style1");
                    }

                    TicketViewModel.PropertyChanged -= this.TicketViewModelPropertyChanged;
                    TicketViewModel.PropertyChanged += this.TicketViewModelPropertyChanged;
                }
            }
        }

        /// <summary>
        /// TicketViewModel类的属性修改事件处理
        /// IsLoadingDetail属性为True时启动动画
        /// IsLoadingDetail属性为False时关闭动画
        /// 仅当视图初始化完成后显示动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TicketViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLoadingDetail")
            {
                if (!(sender is AbnormalTicketViewModel TicketViewModel))
                {
                    return;
                }

                // Changes that arrive while the view is not loaded are ignored; OnLoaded checks
                // the state again on load.
                if (this.IsLoaded == false)
                {
                    return;
                }

                // The token check keeps a second overlay from opening when IsLoadingDetail is
                // raised as true again.
                if (TicketViewModel.IsLoadingDetail == true && this._loadingViewToken == null)
                {
                    this._loadingViewToken = LoadingView.Show("系统正在查询订单详情，请稍后...".Localize(), loadingControlStyleKey: "Theme.LoadingControl.Style1");
                }

                if (TicketViewModel.IsLoadingDetail == false && this._loadingViewToken != null)
                {
                    LoadingView.Close(this._loadingViewToken);
                    this._loadingViewToken = null;
                }
            }
        }

        /// <summary>
        /// 视图加载事件
        /// 如果TicketViewModel类的IsLoadingDetail属性为True则显示动画并标记
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Covers a detail load that began before the view loaded: the overlay opens only if
            // none is open, the ticket is still loading, and it is not yet initialized.
            if (this._loadingViewToken == null &&
                this.TicketViewModel != null &&
                this.TicketViewModel.IsLoadingDetail == true &&
                this.TicketViewModel.Initialized == false)
            {
                this._loadingViewToken = LoadingView.Show("系统正在查询订单详情，请稍后...".Localize(), loadingControlStyleKey: "Theme.LoadingControl.Style1");
            }
        }

        /// <summary>
        /// 需要加载的TicketViewModel
        /// </summary>
        private AbnormalTicketViewModel TicketViewModel => this.DataContext as AbnormalTicketViewModel;

        /// <summary>
        /// 当前正在显示中的动画标记
        /// </summary>
        private string _loadingViewToken;
    }
}
