using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// The help of the count page (its keys and modes), shown over the page.
    /// </summary>
    public partial class HelpInfoView : UserControl
    {
        public HelpInfoView()
        {
            InitializeComponent();
        }

        public Action CloseCallback { get; set; }

        private void BtnClose(object sender, RoutedEventArgs e)
        {
            CloseCallback?.Invoke();
        }
    }
}
