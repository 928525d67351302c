/*
 * Code-behind for a window about required open-table items. Its refund button asks the operator to
 * confirm, then refunds through the data context's view model.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using log4net;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.ViewModels.ChineseFoodPage.OpenTableProduct;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.OpenTableProduct
{
    /// <summary>
    /// ComboGroupForOpenTableRemindWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ComboGroupForOpenTableRemindWindow : WindowEx
    {
        public ComboGroupForOpenTableRemindWindow()
        {
            this.InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnRefund_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when the data context is not a ComboGroupForOpenTableRemindViewModel.
            if (this.DataContext is ComboGroupForOpenTableRemindViewModel)
            {
                ComboGroupForOpenTableRemindViewModel viewModel = this.DataContext as ComboGroupForOpenTableRemindViewModel;

                var msgForm = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
                msgForm.SetOwner(this);
                var refundList = viewModel.GetRefundInfo();
                // The prompt joins each entry from GetRefundInfo with a full-width comma and a
                // line break, so entries A and B show as "A，" and then "B" on the next line.
                // Refund and Close run only on OK, so Cancel leaves the window open.
                if (msgForm.OKCancel(string.Join("，" + Environment.NewLine, refundList), "退开台必点商品".Localize(), "确定".Localize(), "取消".Localize(), null) == PeltaLin.UIKit.Controls.MessageBoxResult.OK)
                {
                    viewModel.Refund();
                    Close();
                }
            }
        }
    }
}
