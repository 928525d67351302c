using PeltaLin.Infrastructure.Attributes;
using PeltaLin.Persistence;
using System.Windows.Forms;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// Values start at 1, so a default (zero) value matches no screen group; the numbers may be
    /// stored, so keep existing ones unchanged.
    /// </summary>
    public enum ShortcutKeyType
    {
        /// <summary>
        /// 收银主界面
        /// </summary>
        [EnumDescription("收银主界面")]
        MainForm = 1,

        /// <summary>
        /// 结算界面
        /// </summary>
        [EnumDescription("结算界面")]
        CashierForm = 2,

        /// <summary>
        /// 全局通用快捷键
        /// </summary>
        [EnumDescription("全局通用快捷键")]
        AllForm = 3,

        /// <summary>
        /// 其他
        /// </summary>
        [EnumDescription("其他")]
        OtherForm = 4
    }
}
