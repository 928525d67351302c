/*
 * Code-behind that only loads the view's XAML; it has no handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
	/// <summary>
	/// PromotionScreenView.xaml 的交互逻辑
	/// </summary>
	public partial class PromotionScreenView : UserControl
	{
		public PromotionScreenView()
		{
			InitializeComponent();
		}
	}
}
