namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 这是原来定义在优惠券对象上的一组字段集合
    /// 已经写到库里主要数据表上的，不能随意改了，只能加一个这种补丁
    /// </summary>
    [System.Serializable]
    public class SimpleCodeInfo
    {
        /// <summary>
        /// 是实体店以及第三方创建的， 0是实体店创建， 其他是第三方账号uid 
        /// </summary>
        public long CreatedByCustomerUid { get; set; }

        /// <summary>
        /// 抖音来源：0默认来源，1抖音直接到账，2抖音延迟到账 3美团
        /// </summary>
        public int SourceType { get; set; }

        /// <summary>
        /// sourceInfo
        /// </summary>
        public string SourceInfo { get; set; }
    }
}
