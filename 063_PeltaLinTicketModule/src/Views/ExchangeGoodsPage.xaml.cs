/*
 * Window page whose code-behind only loads its XAML-defined layout and adds no logic.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// ExchangeGoodsPage.xaml の相互作用ロジック
    /// </summary>
    public partial class ExchangeGoodsPage : WindowPage
    {
        public ExchangeGoodsPage()
        {
            InitializeComponent();
        }
    }
}
