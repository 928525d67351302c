namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 分页获取地址列表的请求模型
    /// </summary>
    public class GetAddressListPageRequestModel : GetAddressListRequestModel
    {
        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 所需页
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 邮费组ID
        /// </summary>
        public long mailingInfoId { get; set; }
    }

    /// <summary>
    /// 分页获取地址列表的结果模型
    /// </summary>
    public class GetAddressListPageResultModel
    {
        /// <summary>
        /// 所求页
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public int totalSize { get; set; }

        /// <summary>
        /// 查询数据
        /// </summary>
        public OrderAddress[] result { get; set; }
    }
}
