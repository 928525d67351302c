/*
 * Lists the deposit operations, each with a display Description. The take-out reminder subscriber
 * passes TakeOutRemind to its print call.
 */
using System.ComponentModel;

namespace PeltaLin.BeverageDepositModule.Models
{
    public enum OperateType
    {
        [Description("开单")]
        Add = 1,

        [Description("续期退押")]
        Renew = 2,

        [Description("退换小样")]
        TackOut = 3,

        [Description("更多编辑")]
        Edit = 4,

        [Description("修改到期日")]
        ChangeExpiredDate = 5,

        /// <summary>
        /// 自助取酒提醒通知
        /// </summary>
        [Description("自助取酒提醒")]
        TakeOutRemind = 6,
    }
}
