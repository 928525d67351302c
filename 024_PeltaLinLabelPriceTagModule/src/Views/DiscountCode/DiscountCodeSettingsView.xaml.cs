/*
 * Code-behind for the discount card print settings control: it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.DiscountCode
{
    /// <summary>
    /// 打折卡打印参数设置界面
    /// </summary>
    public partial class DiscountCodeSettingsView : UserControl
    {
        public DiscountCodeSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
