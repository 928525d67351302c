/*
 * Shows a ticket summary and keeps a loading overlay up while the bound TicketViewModel3 loads its
 * details. DataContextChanged moves the property listener from the old ticket to the new one. The
 * listener shows or closes the overlay as IsLoadingDetail changes, and OnLoaded covers a load that
 * was already running before the view loaded. All three share _loadingViewToken, so at most one
 * overlay is open.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
	/// <summary>
	/// 单据概要界面
	/// </summary>
	public partial class TicketSummaryView : UserControlEx
	{
		string _loadingViewToken = null;

		/// <summary>
		/// 构造函数
		/// </summary>
		public TicketSummaryView()
		{
			InitializeComponent();
			DataContextChanged += DataContextChangedHandler;
		}

		/// <summary>
		/// DataContextChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataContextChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
		{
			// When the view leaves an old ticket, it stops that ticket's updates and closes its
			// overlay, so the overlay cannot outlive the ticket it belonged to.
			var ticketViewModel1 = e.OldValue as TicketViewModel3;
			if (ticketViewModel1 != null)
			{
				ticketViewModel1.PropertyChanged -= TicketViewModelPropertyChanged;
				//恢复中关闭加载
				if (_loadingViewToken != null)
				{
					LoadingView.Close(_loadingViewToken);
					_loadingViewToken = null;
				}
			}

			var ticketViewModel = e.NewValue as TicketViewModel3;
			// Tickets that are already initialized get no listener and no overlay.
			if (ticketViewModel != null && !ticketViewModel.Initialized)
			{
				// The overlay opens here only when the view is loaded, and then without checking
				// IsLoadingDetail; for an unloaded view, OnLoaded handles it.
				if (this.IsLoaded)
				{
					_loadingViewToken = LoadingView.Show("系统正在查询订单详情，请稍后...", loadingControlStyleKey: "Theme.LoadingControl.Style1");
				}
				ticketViewModel.PropertyChanged -= TicketViewModelPropertyChanged;
				ticketViewModel.PropertyChanged += TicketViewModelPropertyChanged;
			}
		}

		/// <summary>
		/// ViewModel属性变化
		/// </summary>
		private void TicketViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(TicketViewModel3.IsLoadingDetail))
			{
				var vm = sender as TicketViewModel3;
				if (vm == null)
				{
					return;
				}
				// Changes that arrive while the view is not loaded are ignored.
				if (!this.IsLoaded)
				{
					return;
				}
				if (vm.IsLoadingDetail && _loadingViewToken == null)
				{
					_loadingViewToken = LoadingView.Show(LocalizeExtensions.Localize("系统正在查询订单详情，请稍后..."), loadingControlStyleKey: "Theme.LoadingControl.Style1");
				}
				if (!vm.IsLoadingDetail && _loadingViewToken != null)
				{
					LoadingView.Close(_loadingViewToken);
					_loadingViewToken = null;
				}
			}
		}

		/// <summary>
		/// 加载后
		/// </summary>
		protected override void OnLoaded()
		{
			base.OnLoaded();
			if (_loadingViewToken == null && TicketViewModel != null && TicketViewModel.IsLoadingDetail && !TicketViewModel.Initialized)
			{
				_loadingViewToken = LoadingView.Show(LocalizeExtensions.Localize("系统正在查询订单详情，请稍后..."), loadingControlStyleKey: "Theme.LoadingControl.Style1");
			}
		}

		/// <summary>
		/// 绑定的TicketViewModel
		/// </summary>
		private TicketViewModel3 TicketViewModel => DataContext as TicketViewModel3;
	}
}
