/*
 * Code-behind for a WPF user control that builds its XAML content in the constructor and, as a
 * view, holds a page and view locator set from outside and takes its data context from
 * ViewBinding.
 */
using PeltaLin;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch.Views.ChildViews.AI.ProductRecognition
{
    /// <summary>
    /// Interaction logic for ProductKnowledgeView.xaml
    /// </summary>
    public partial class ProductKnowledgeView : UserControl, IWPFView
    {
        public ProductKnowledgeView()
        {
            InitializeComponent();
        }

        #region IWPFView Implementation

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }
        #endregion
    }
}
