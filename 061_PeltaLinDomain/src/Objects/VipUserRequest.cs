using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取vip用户状态
    /// </summary>
    [Serializable]
    public class VipUserRequest : BaseApiModel
    {
        /// <summary>
        /// vip类型编号 1=1800等级，2=线上饿了么，3=线上美团，4=PosPal实际店铺
        /// </summary>
        public VipTypeNumber vipTypeNumber { get; set; }
    }
}
