/*
 * Code-behind for a WPF page built on WindowPage; the constructor only loads the paired XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.Views
{
    public partial class PeggingProductEditorView : WindowPage
    {
        public PeggingProductEditorView()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
