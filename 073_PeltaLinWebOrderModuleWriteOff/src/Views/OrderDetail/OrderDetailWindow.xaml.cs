/*
 * Binds an order detail view model as the window's data context and hands the model this window,
 * so its commands can close it. A null model leaves the window unbound.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.WriteOff.ViewModels;
using System.Windows;

namespace PeltaLin.WebOrderModule.WriteOff.Views.OrderDetail
{
	public partial class OrderDetailWindow : WindowEx
	{
		public OrderDetailWindow(OrderDetailViewModel orderDetailViewModel)
		{
			this.InitializeComponent();
			if (orderDetailViewModel != null)
			{
				base.DataContext = orderDetailViewModel;
				orderDetailViewModel.OrderDetailWindow = this;
			}
		}
	}
}
