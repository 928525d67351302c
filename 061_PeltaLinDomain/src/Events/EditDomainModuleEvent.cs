using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Event for a text edit dialog that can also ask for cashier validation.
    /// </summary>
    public class EditDomainModuleEvent : BaseEvent<EditDomainModuleArgs>
    {
        private static EditDomainModuleEvent current;
        public static EditDomainModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new EditDomainModuleEvent();
                return current;
            }
        }
    }
    /// <summary>
    /// Subscribers write GetText and DialogResult back into this same object. A null DialogResult
    /// means the dialog never returned a result.
    /// </summary>
    public class EditDomainModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// 窗口状态
        /// </summary>
        public WindowState WindowState { get; set; }
        /// <summary>
        /// 高
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// 宽
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 是否允许关闭
        /// </summary>
        public bool IsAllowClose { get; set; }
        /// <summary>
        /// 输入框文本描述
        /// </summary>
        public string TextMask { get; set; }

        /// <summary>
        /// Input length limit; 0 means none.
        /// </summary>
        public int MaxLength { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string Prompts { get; set; } = Cashier.Current.JobNumber;
        /// <summary>
        /// 登录密码
        /// </summary>
        public string ValidatePwd { get; set; } = Cashier.Current.Password;
        /// <summary>
        /// 需要验证的类别
        /// </summary>
        public EditDomainValidEnum ValidType { get; set; }
        /// <summary>
        /// 编辑的文本
        /// </summary>
        public string GetText { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        public bool? DialogResult { get; set; }
        /// <summary>
        /// 确认按钮文本
        /// </summary>
        public string ConfirmText { get; set; }
    }
}
