/*
 * Shows a category tree and a product grid for choosing products to transfer to a scale, all bound
 * to a shared TransferScaleViewModel. ViewBinding sets the DataContext, fills the tree from
 * CategoryNodes and registers two data triggers. When IsRefreshDisplay changes, both lists are
 * redrawn and the tree source is assigned again. When IsSelectAllCategoryAndProduct changes, the
 * select-all box is updated to match. Clicking an item checkbox redraws both lists, the select-all
 * box passes its state to AllCheckCommand, and pressing the hPlu element asks the view model to
 * refresh.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain;
using PosTouch.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.SystemSettings;

namespace PosTouch.Views.ChildViews.SytemSettings.ScaleSettings.TransferScaleSettings
{
    /// <summary>
    /// TransferProductView.xaml 的交互逻辑
    /// </summary>
    public partial class TransferProductView : UserControl, IWPFView
    {
        private TransferScaleViewModel tempViewModel;
        /// <summary>
        /// Set in cbAllCheck_Loaded rather than reached by name, and null until that checkbox has
        /// loaded, which is why the select-all trigger checks it first.
        /// </summary>
        private CheckBox cbAll;
        public TransferProductView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public IPage CurrentPage { get; set; }

        /// <summary>
        /// 视图表示器
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 绑定数据实体
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            
            if (viewModel == null)
                return;

            if (viewModel is TransferScaleViewModel)
            {
                tempViewModel = viewModel as TransferScaleViewModel;
                this.DataContext = tempViewModel;

                //绑定分类树
                this.trCategory.ItemsSource = tempViewModel.CategoryNodes;

                //数据触发
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsRefreshDisplay), () => 
                                 {
                                     dgvProduct.Items.Refresh();
                                     // Assigning the source again picks up a CategoryNodes
                                     // collection the view model may have replaced. The Refresh
                                     // calls redraw changes made inside the existing items.
                                     trCategory.ItemsSource = tempViewModel.CategoryNodes;
                                     trCategory.Items.Refresh(); 
                                 });

                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsSelectAllCategoryAndProduct), () =>
                                {
                                    if (cbAll != null)
                                        cbAll.IsChecked = tempViewModel.IsSelectAllCategoryAndProduct;
                                });
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Checking one item can change the check state shown in the other list, so both lists
            // are redrawn.
            dgvProduct.Items.Refresh();
            trCategory.Items.Refresh();
        }
        /// <summary>
        /// 全选
        /// </summary>
        private void cbAllCheck_Click(object sender, RoutedEventArgs e)
        {
            CheckBox currentCheckBox = sender as CheckBox;
            if (currentCheckBox != null)
                tempViewModel.AllCheckCommand((currentCheckBox.IsChecked == true) ? true : false);
        }
        private void hPlu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs on mouse press, before any click handling on hPlu, and keeps the view model's
            // current sort direction.
            tempViewModel.Refresh(tempViewModel.ProductSortDirection, true);
        }
        /// <summary>
        /// 查找全选框
        /// </summary>
        private void cbAllCheck_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox currentCheckBox = sender as CheckBox;
            // If the checkbox loads again, for example when its template is rebuilt, the newest
            // instance replaces the stored one.
            cbAll = currentCheckBox;
        }
    }
}
