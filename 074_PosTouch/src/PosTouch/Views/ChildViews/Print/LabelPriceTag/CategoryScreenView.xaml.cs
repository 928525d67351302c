/*
 * Code-behind for a user control that only loads its XAML layout and adds no handlers or state of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.LabelPriceTagModule;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// CategoryScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class CategoryScreenView : UserControl
    {
        public CategoryScreenView()
        {
            InitializeComponent();

        }

        
    }
}
