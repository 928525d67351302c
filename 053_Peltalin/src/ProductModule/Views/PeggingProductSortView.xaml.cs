/*
 * Code-behind for a page that removes a pegging editor entry or changes its sort position. Its
 * DataContext is expected to be either a product node or a promotion-combo node. Each action
 * handler tests for both types, gets IProductRapiCashierRepository from InstanceFactory, and works
 * on the node's ProductRapiCashier record. The remove and confirm handlers close the window
 * afterwards, whether or not either type matched.
 */
namespace PeltaLin.ProductModule.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Core;
    using Domain.Repositories;
    using UIKit.Controls;
    using ViewModels.PeggingProductSelector;

    /// <summary>
    /// PeggingProductSortView.xaml 的交互逻辑
    /// </summary>
    public partial class PeggingProductSortView : WindowPage
    {
        public PeggingProductSortView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The repository is resolved before any type test. A DataContext that matches neither node
        /// type removes nothing, and the window still closes.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            var nodeProduct =this.DataContext as PeggingProductEditorNodeViewModel;
            var productRepository = InstanceFactory.Current.GetInstance<IProductRapiCashierRepository>();
            if (nodeProduct != null)
            {
                productRepository.Remove(nodeProduct.ProductRapiCashier);
            }
            var nodeCombo =this.DataContext as PeggingPromotionComboGroupEditorNodeViewModel;
            if (nodeCombo != null)
            {
                productRepository.Remove(nodeCombo.ProductRapiCashier);
            }
            CloseWindow();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Passes the record's UId, the sort value edited on the node, and the stored sort. A null
        /// stored sort becomes 0; for example, a stored null and a node Sort of 3 give SetSort(id,
        /// 3, 0).
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var node = this.DataContext as PeggingProductEditorNodeViewModel;
            var productRepository = InstanceFactory.Current.GetInstance<IProductRapiCashierRepository>();
            if (node != null)
            {
                var id = node.ProductRapiCashier.UId;
                var oldSort = node.ProductRapiCashier.Sort.GetValueOrDefault();
                var newSort = node.Sort;
                productRepository.SetSort(id, newSort, oldSort);
            }

            var comboNode = this.DataContext as PeggingPromotionComboGroupEditorNodeViewModel;
            if (comboNode != null)
            {
                var id = comboNode.ProductRapiCashier.UId;
                var oldSort = comboNode.ProductRapiCashier.Sort.GetValueOrDefault();
                var newSort = comboNode.Sort;
                productRepository.SetSort(id, newSort, oldSort);
            }
            CloseWindow();
        }

        private void tbtnKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Attaches the on-screen keyboard to txtNumber, the box that holds the sort value.
            ScreenKeyboard.Show(txtNumber);
        }
    }
}
