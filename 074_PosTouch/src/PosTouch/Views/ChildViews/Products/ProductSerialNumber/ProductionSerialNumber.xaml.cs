/*
 * A WPF user control with no code of its own; the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Products.ProductSerialNumber
{
    /// <summary>
    /// ProducutSerialNumber.xaml 的交互逻辑
    /// </summary>
    public partial class ProducutSerialNumber : UserControl
    {
        public ProducutSerialNumber()
        {
            InitializeComponent();
        }
    }
}
