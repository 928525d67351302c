/*
 * A keypad page that confirms a custom-code coupon quantity for the view model in its DataContext.
 * The keyboard's confirm command points this window's dialogs at its handle, runs the view model's
 * OnConfirm inside a loading window, and closes the page with OK only when that returns true.
 * Confirm runs the same path with a caller-supplied owner and leaves the window open. Validation
 * messages and exceptions appear as alerts through the message controller, so a failed confirm
 * keeps the page open for another try.
 */
using PeltaLin.UIKit.Controls;
using System;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.ShoppingcartModule.Editors.CustomCodeCouponEditor.ViewModels;
using PeltaLin.UIKit.Util;

namespace PeltaLin.ShoppingcartModule.Editors.CustomCodeCouponEditor
{
    /// <summary>
    /// Interaction logic for SetCustomCodeCouponQuantityPage.xaml
    /// </summary>
    public partial class SetCustomCodeCouponQuantityPage : WindowPage
    {
        /// <summary>
        /// Resolved once in the constructor and used for the owner, the loading window and every
        /// alert.
        /// </summary>
        private readonly IMessageController _messageController;

        public SetCustomCodeCouponQuantityPage()
        {
            // Must run before numericKeyboard is touched, because the XAML loader creates that
            // field.
            InitializeComponent();

            // 通过 IoC 获取 IMessageController 实例
            _messageController = InstanceFactory.Current.GetInstance<IMessageController>();

            // 设置确认命令
            numericKeyboard.ConfirmCommand = new ActionCommand(HandleConfirmCommand);
        }

        /// <summary>
        /// The command parameter is ignored; all input comes from the bound view model.
        /// </summary>
        private void HandleConfirmCommand(object obj)
        {
            var vm = this.DataContext as CustomCodeCouponEditorViewModel;
            // A missing or wrong-typed DataContext drops the confirm with only a debug log, no
            // alert, and leaves the window open.
            if (vm == null)
            {
                LoggerFactory.GetLogger().Debug("SetCustomCodeCouponQuantityPage: DataContext为null或类型不匹配");
                return;
            }

            // A missing handle falls back to IntPtr.Zero, which becomes the owner passed to
            // SetOwner.
            ExecuteConfirmAction(vm, WindowUtility.GetWindowHandle(this) ?? IntPtr.Zero, shouldCloseWindow: true);
        }
        
        /// <summary>
        /// 执行确认操作：设置 owner -> 显示 loading -> 执行逻辑 -> 关闭窗口（如果需要）
        /// </summary>
        private void ExecuteConfirmAction(CustomCodeCouponEditorViewModel vm, IntPtr owner, bool shouldCloseWindow)
        {
            try
            {
                // 先 SetOwner，操作完成后通过弹框显示结果
                _messageController.SetOwner(owner);

                // SetOwner is called first so the loading window and any alert raised inside the
                // confirm logic attach to this window.
                var result = _messageController.LoadingWindow(
                    "正在设置优惠券……".Localize("PeltaLin.ShoppingcartModule"),
                    () => ExecuteConfirmLogic(vm));

                // A false result means validation failed and an alert was already shown, so the
                // page stays open for the quantity to be edited.
                if (result == true && shouldCloseWindow)
                {
                    // 统一关闭窗口
                    DialogResult = MessageBoxResult.OK;
                    CloseWindow();
                }
            }
            catch (Exception ex)
            {
                // Reached by exceptions from SetOwner or LoadingWindow itself, since
                // ExecuteConfirmLogic catches its own.
                LoggerFactory.GetLogger().Error(
                    $"SetCustomCodeCouponQuantityPage确认操作异常: {ex.Message}", ex);
                _messageController.Alert(
                    $"操作失败: {ex.Message}",
                    caption: null,
                    buttons: null,
                    callback: null);
            }
        }

        /// <summary>
        /// 执行确认业务逻辑
        /// </summary>
        private bool ExecuteConfirmLogic(CustomCodeCouponEditorViewModel vm)
        {
            try
            {
                string msg;
                // A false result with a null or empty msg fails silently, as the zero-quantity
                // path does.
                if (!vm.OnConfirm(out msg))
                {
                    // 业务逻辑验证失败，通过 _messageController 显示错误信息
                    if (!string.IsNullOrEmpty(msg))
                    {
                        _messageController.Alert(msg, caption: null, buttons: null, callback: null);
                    }
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Catching here turns an exception into a false result, so ExecuteConfirmAction
                // does not close the window.
                LoggerFactory.GetLogger().ErrorAsync(
                    $"SetCustomCodeCouponQuantityPage业务逻辑执行异常: {ex.Message}", ex);
                _messageController.Alert(
                    string.Format("设置优惠券失败: {0}".Localize("PeltaLin.ShoppingcartModule"), ex.Message),
                    caption: null,
                    buttons: null,
                    callback: null);
                return false;
            }
        }

        /// <summary>
        /// 执行确认操作
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="owner"></param>
        public void Confirm(CustomCodeCouponEditorViewModel vm, IntPtr owner)
        {
            // The caller supplies the owner handle and decides what to do with the window
            // afterwards.
            ExecuteConfirmAction(vm, owner, shouldCloseWindow: false);
        }
    }
}
