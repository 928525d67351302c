/*
 * Code-behind for the discount card print preview control: it only loads its XAML layout and adds
 * no behaviour.
 */
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.DiscountCode
{
    /// <summary>
    /// 打折卡打印预览界面
    /// </summary>
    public partial class DiscountCodePreviewView : UserControl
    {
        public DiscountCodePreviewView()
        {
            this.InitializeComponent();
        }
    }
}
