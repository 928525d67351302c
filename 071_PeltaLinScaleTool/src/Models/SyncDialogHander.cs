/*
 * Lets the sync layer show alerts through the UI's message controller. The controller is resolved
 * once from InstanceFactory when the handler is created and is reused for each Alert call.
 */
namespace PeltaLin.ScaleTool.Models
{
    using PeltaLin.Domain.Services;
    using PeltaLin.UIKit.Controls;
    using FenlaTra.Entity;
    using PeltaLin.Core;

    internal class SyncDialogHander : ISyncDialogHander
    {
        private IMessageController messageController;
        
        /// <summary>
        /// 初始化<see cref="SyncDialogHander"/>的新实例
        /// </summary>
        public SyncDialogHander()
        {
            this.messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        }

        /// <summary>
        /// Alert
        /// </summary>
        public void Alert(string msg, string title)
        {
            this.messageController.Alert(msg, title);
        }

        public void Popup(PopupWindowNotify notify)
        {
        }
    }
}
