using System.ComponentModel.Composition;
using PeltaLin.Core.Comm;
using PeltaLin.Core.Commands;
using PeltaLin.Core.Model;
using PeltaLin.Core.Utility;
using PeltaLin.Core.Events;

using PeltaLin.Domain.Common;
using PeltaLin.Domain.MemberShip;
using PeltaLin.Domain.Shop;
using PeltaLin.Domain.Universal;
using PeltaLin.Domain.Validation;
using PeltaLin.PluginManage;
using PeltaLin.PluginManage.Comm;

using PeltaLin.UIKit;
using PeltaLin.Utility;


namespace PeltaLin.CustomerModule.ViewModels
{
        /// <summary>
        /// Stored as an int: 0 default, 1 card expired, 2 card refunded.
        /// </summary>
        public enum CardStatus
        {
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
