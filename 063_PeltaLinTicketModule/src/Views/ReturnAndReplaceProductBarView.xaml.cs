/*
 * User control whose code-behind does nothing beyond loading its XAML-defined layout.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// ReturnAndReplaceProductBarView.xaml の相互作用ロジック
    /// </summary>
    public partial class ReturnAndReplaceProductBarView : UserControlEx
    {
        public ReturnAndReplaceProductBarView()
        {
            InitializeComponent();
        }
    }
}
