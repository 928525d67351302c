/*
 * Code-behind for a WPF user control that builds its XAML content and, through its view interface,
 * takes its data context from whatever view model object is passed to ViewBinding.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.AI.ProductRecognition
{
    /// <summary>
    /// Interaction logic for LearnButtonsView.xaml
    /// </summary>
    public partial class LearnButtonsView : UserControl, IWPFView
    {
        public LearnButtonsView()
        {
            this.InitializeComponent();
        }

        #region IWPFView Implementation

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// The view model is assigned as DataContext unchanged, with no type check, so the XAML
        /// bindings resolve against whatever object is given.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }

        #endregion
    }
}
