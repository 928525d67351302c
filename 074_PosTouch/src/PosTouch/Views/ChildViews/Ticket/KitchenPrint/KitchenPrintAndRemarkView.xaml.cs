/*
 * Dialog for kitchen printing where the user can edit a whole-order remark and per-item remarks
 * before confirming. Both remark buttons go through SetRemark, which opens a modal SetRemarkWindow
 * on a new SetRemarkViewModel seeded with the current text. The edited text is written back only
 * when that dialog returns true. Confirm sets DialogResult to true, and Cancel just closes.
 */
using PeltaLin;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Products.KitchenPrint;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.KitchenPrint
{
    /// <summary>
    /// KitchenPrintAndRemarkView.xaml 的交互逻辑
    /// </summary>
    public partial class KitchenPrintAndRemarkView : WindowEx
    {
        public KitchenPrintAndRemarkView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 整单备注
        /// </summary>
        private void BtnRemark_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is KitchenPrintAndRemarkViewModel vm)
            {
                string newRemark=string.Empty;
                // Content type 2 marks a whole-order remark; the current Remark is passed in so
                // the editor starts from it.
                bool rt= SetRemark("Key_整单备注".Localize("Full", "整单备注"), 2, vm.Remark, out newRemark);
                if (rt)
                {
                    vm.Remark = newRemark;
                }
            }
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so the caller does not receive a true result.
            this.Close();
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        private void ConfirmBindButton_Click(object sender, RoutedEventArgs e)
        {
            // A true result tells the caller to use the remarks now held in this window's view
            // model.
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// 单品备注
        /// </summary>
        private void BtnItemRemark_Click(object sender, RoutedEventArgs e)
        {
            // Each item button's DataContext is its SetKitchenPrintItem row, so the edited remark
            // goes to that row only.
            if (sender is Button btn && btn.DataContext is SetKitchenPrintItem vm)
            {
                string newRemark = string.Empty;
                // Content type 1 marks a single-item remark.
                bool rt = SetRemark("Key_单品备注".Localize("Full", "单品备注"), 1, vm.Remark, out newRemark);
                if (rt)
                {
                    vm.Remark = newRemark;
                }
            }
        }
        /// <summary>
        /// 设置备注内容
        /// </summary>
        /// <param name="caption">标题</param>
        /// <param name="contentType">类型:1-单品备注2-整单备注3-厨打打印内容</param>
        /// <param name="remark">当前备注或者厨打打印内容</param>
        /// <param name="newRemark">备注</param>
        /// <returns></returns>
        private bool SetRemark(string caption,int contentType,string remark,out string newRemark)
        {
            // The out value must be assigned on every path; it stays empty when the editor is
            // cancelled or fails to open.
            newRemark = string.Empty;
            try
            {
                // A new view model on each call means an abandoned edit never changes the caller's
                // remark.
                var vm = new SetRemarkViewModel(remark, contentType, 60);
                vm.Caption = caption;
                SetRemarkWindow window = new SetRemarkWindow();
                window.DataContext = vm;
                // SetOwner ties the editor to this window before it is shown as a dialog.
                window.SetOwner(this);
                var rt = window.ShowDialogEx();
                // Only an explicit true counts; a false or null result leaves the caller's remark
                // unchanged.
                if (rt == true) {
                    newRemark = vm.Remark;
                    return true ;
                }
            }
            catch (Exception ex)
            {
                // A failure while opening the editor is logged and then handled like a cancel,
                // returning false.
                LoggerFactory.GetLogger().ErrorFormatAsync("备注设置界面打开失败:{0}".Localize(), ex.Message);
            }
            return false ;
        }
    }
}
