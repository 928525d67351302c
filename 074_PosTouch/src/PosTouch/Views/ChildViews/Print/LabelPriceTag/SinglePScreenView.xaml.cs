/*
 * Code-behind for a user control that, once loaded, gives its search box focus and selects its
 * text, so the next typed input replaces the old search term.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.LabelPriceTagModule;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// SinglePScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class SinglePScreenView : UserControl
    {
        public SinglePScreenView()
        {
            InitializeComponent();

        }

        private void SinglePScreenView_Loaded(object sender, RoutedEventArgs e)
        {
            // The named search box is checked for null before use.
            if (txtSearchBox != null)
            {
                txtSearchBox.Focus();
                txtSearchBox.SelectAll();
            }
        }
    }
}
