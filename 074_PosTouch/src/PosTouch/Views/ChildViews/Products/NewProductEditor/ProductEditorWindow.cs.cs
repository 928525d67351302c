/*
 * Picks the product editor's templates by industry version and shows the editor as a modal dialog
 * bound to a fresh-product view model. Both selectors ignore the item, read the static
 * PosClientContext settings and look up a template by resource key from the container. ShowDialog
 * keeps the view model in a static field, sets it as DataContext and links the window to it while
 * the dialog is open. When a new product is being added, Enter in the barcode box sends the
 * trimmed text to GuessProduct.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using System.Windows.Input;
using PeltaLin.UIKit.ShortcutKey;

namespace PosTouch.Views.ChildViews.Products.NewProductEditor {
    public class ProductPriceEditorTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            var element = container as FrameworkElement;
            // The fresh price template applies to Retail only together with 全功能升级, to Fresh with
            // any second version, and to 商店 with any industry.
            if ((PosClientContext.IndustryVersion == IndustryVersion.Retail && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.全功能升级)
                || PosClientContext.IndustryVersion == IndustryVersion.Fresh
                || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.商店) 
                return element.FindResource("ProductPriceEditorForFresh") as DataTemplate;
            else return element.FindResource("ProductPriceEditor") as DataTemplate;
        }

    }
    public class ProductEditorTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            var element = container as FrameworkElement;
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
                return element.FindResource("ProductEditorCateringExpand") as DataTemplate;
            else if (PosClientContext.IndustryVersion == IndustryVersion.Retail) {
                if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.全功能升级)
                    return element.FindResource("ProductEditorRetailMarketExpand") as DataTemplate;
                else
                    return element.FindResource("ProductEditorRetailExpand") as DataTemplate;
            } else
                return element.FindResource("ProductEditorFreshExpand") as DataTemplate;
        }
    }
    /// <summary>
    /// ProductEditorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProductEditorWindow : Window {
        
        /// <summary>
        /// Shared by all instances and assigned in ShowDialog without being reset, so the barcode
        /// handler uses the most recently shown view model.
        /// </summary>
        private static PosTouch.ViewModels.Products.ProductEditor.ProductEditorForFreshViewModel tempViewModel;
        public ProductEditorWindow() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ProductEditorWindow_Loaded);
        }

        void ProductEditorWindow_Loaded(object sender, RoutedEventArgs e) {
            // The close hotkey is registered once the window has loaded.
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(PeltaLin.Domain.Objects.HotKeyActionType.UI_GlobalHotKey_CloseWindow, () => {
                this.Close();
            }));
        }

        public static bool? ShowDialog(PosTouch.ViewModels.Products.ProductEditor.ProductEditorForFreshViewModel pageViewModel) {
            try {
                var window = new ProductEditorWindow();
                tempViewModel = pageViewModel;
                window.DataContext = pageViewModel;
                pageViewModel.ProductEditorWindow = window;
                return window.ShowDialogEx();
            } finally {
                // Runs whether the dialog returns or throws, so the view model does not keep this
                // window afterwards.
                pageViewModel.ProductEditorWindow = null;
            }
        }

        private void txtBarcode_PreviewKeyDown(object sender, KeyEventArgs e) {
            // "  12345 " trims to five characters and is ignored; "123456" starts a guess.
            if(e.Key == Key.Return && tempViewModel != null && tempViewModel.IsAddNewProduct && txtBarcode.Text.Trim().Length > 5)
            {
                tempViewModel.GuessProduct(txtBarcode.Text.Trim());
                
            }
        }
    }
}
