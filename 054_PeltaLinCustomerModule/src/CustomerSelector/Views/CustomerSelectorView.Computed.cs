/*
 * Defines the card-reading modes, where Both combines the two reader modes as 1 | 2 = 3.
 */
using PeltaLin.CustomerModule.ViewModels;

namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
    public enum CardReadMode
    {
        Normal = 0,       //正常状态下
        KeyboardRead = 1, //键盘读卡器
        DirectRead = 2,     //光头条码
        Both = KeyboardRead | DirectRead, //读卡模式，可以读取卡片
    }
}
