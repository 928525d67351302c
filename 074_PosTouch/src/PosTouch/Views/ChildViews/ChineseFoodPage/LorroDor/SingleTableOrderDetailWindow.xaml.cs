/*
 * Code-behind for a plain Window that only loads its XAML, with no data context or handlers set
 * here.
 */
using System.Windows;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.LorroDor
{
    /// <summary>
    /// 单台单详情
    /// </summary>
    public partial class SingleTableOrderDetailWindow : Window
    {
        public SingleTableOrderDetailWindow()
        {
            InitializeComponent();
        }
    }
}
