using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.ProductModule.Views.ProductEditor
{
    /// <summary>
    /// The tag (flavour) picker dialog of the product editor. Written from its caller
    /// (ProductEditorAttributePackageViewModel.ShowProductAttribute, held in no part): the caller
    /// sets a ProductEditorTagSelectorViewModel as DataContext and commits the ticked tags only when
    /// DialogResult is OK.
    /// </summary>
    public partial class ProductEditorPringTagPage : WindowPage
    {
        public ProductEditorPringTagPage()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
            this.CloseWindow();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.Cancel;
            this.CloseWindow();
        }
    }
}
