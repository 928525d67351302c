/*
 * Hosts the form for adding a temporary product, bound to a TemporaryProductViewModel passed to
 * the constructor or later to ViewBinding. The confirm button checks the input here in the view
 * before running the view model's ConfirmCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Products.TemporaryProduct
{
	/// <summary>
	/// AddTemporaryProductView.xaml 的交互逻辑
	/// </summary>
	public partial class AddTemporaryProductView : UserControl, IWPFView
	{
		private PosTouch.ViewModels.TemporaryProductViewModel tempViewModel;

		public IPage CurrentPage { get; set; }

		public IViewLocator ViewLocator { get; set; }

		public AddTemporaryProductView()
		{
			InitializeComponent();
		}

		public AddTemporaryProductView(PosTouch.ViewModels.TemporaryProductViewModel temporaryProductViewModel)
		{
			InitializeComponent();
			tempViewModel = temporaryProductViewModel;
			DataContext = tempViewModel;
		}

		/// <summary>
		/// A null argument or one of any other type leaves the current view model and data context
		/// unchanged.
		/// </summary>
		public void ViewBinding(object viewModel)
		{
			if (viewModel != null && viewModel is PosTouch.ViewModels.TemporaryProductViewModel)
			{
				tempViewModel = viewModel as PosTouch.ViewModels.TemporaryProductViewModel;
				DataContext = tempViewModel;
			}
		}

		/// <summary>
		/// Runs on mouse-down, not click. The category (non-null with a nonzero uid) is checked
		/// before the name, so only the first missing field is reported, and the command runs only
		/// when both are present.
		/// </summary>
		private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (tempViewModel.SelectedCategory == null || tempViewModel.SelectedCategoryUid == 0)
			{
				AppMessageBox.Show("请先选择临时菜分类！", System.Windows.Forms.FormStartPosition.CenterScreen, null);
			}
			else if (string.IsNullOrEmpty(txtName.Text))
			{
				AppMessageBox.Show("请先输入临时菜品名称！", System.Windows.Forms.FormStartPosition.CenterScreen, null);
			}
			else
			{
				ViewCommandExecutor.RunCommand(tempViewModel.ConfirmCommand, null);
			}
		}
	}
}
