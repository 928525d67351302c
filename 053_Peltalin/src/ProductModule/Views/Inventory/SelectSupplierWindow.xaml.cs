/*
 * Lets the user pick one supplier from the view model's list. The constructor pre-marks the entry
 * whose id matches the view model's current supplier id. Confirming copies the first marked entry
 * into SelectedSupplier and sets DialogResult to true; closing, or confirming with nothing marked,
 * leaves SelectedSupplier unset.
 */
using System.Linq;
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.Views.Inventory
{
    public partial class SelectSupplierWindow : WindowEx
    {
        private SelectedSupplierViewModel SelectedSupplierViewModel { get; set; }

        public Supplier SelectedSupplier = null;

        public SelectSupplierWindow(SelectedSupplierViewModel selectedSupplierViewModel)
        {
            InitializeComponent();

            SelectedSupplierViewModel = selectedSupplierViewModel;
            DataContext = selectedSupplierViewModel;

            // Pre-marking is skipped when there is no id or it is zero or negative.
            if (selectedSupplierViewModel.SupplierUid != null && selectedSupplierViewModel.SupplierUid > 0)
            {
                var item = selectedSupplierViewModel.SupplierList.FirstOrDefault(T => T.SupplyUid == selectedSupplierViewModel.SupplierUid);
                if (item != null) item.IsSelected = true;
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            // If several entries are marked, the first one in list order is taken.
            var item = SelectedSupplierViewModel.SupplierList.FirstOrDefault(t => t.IsSelected);
            if (item != null)
            {
                DialogResult = true;
                SelectedSupplier = item.CurrentSupplier;
            }
            Close();
        }
    }
}
