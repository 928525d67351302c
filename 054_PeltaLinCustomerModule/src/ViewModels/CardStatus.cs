/*
 * Gives the card states fixed numeric values 0, 1 and 2.
 */
using System.ComponentModel.Composition;

using PeltaLin.PluginManage;

using PeltaLin.UIKit;


namespace PeltaLin.CustomerModule.ViewModels
{
        public enum CardStatus
        {
            /// <summary>
            /// Default is 0, so an unassigned CardStatus reads as Default.
            /// </summary>
            Default=0,
            /// <summary>
            /// 会员卡过期
            /// </summary>
            Expire=1,
            /// <summary>
            /// 退卡
            /// </summary>
            Refund=2
        }
}
