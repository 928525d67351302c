/*
 * Code-behind for a user control that only loads its XAML layout and adds no logic of its own.
 */
using PeltaLin.LabelPriceTagModule;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// LabelPriceTagQueueView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelPriceTagQueueView : UserControl
    {
        public LabelPriceTagQueueView()
        {
            InitializeComponent();

        }

    }
}
