/*
 * Shortcut key scopes numbered 1 to 4, each carrying a one-argument EnumDescription caption; zero
 * matches none of them.
 */
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    public enum ShortcutKeyType
    {
        [EnumDescription("收银主界面")]
        MainForm = 1,

        [EnumDescription("结算界面")]
        CashierForm = 2,

        [EnumDescription("全局通用快捷键")]
        AllForm = 3,

        [EnumDescription("其他")]
        OtherForm = 4,
    }
}
