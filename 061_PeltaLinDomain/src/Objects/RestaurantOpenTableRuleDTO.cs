namespace PeltaLin.Domain.Objects
{
    using System.Collections.Generic;

    /// <summary>
    /// 添菜规则DTO
    /// </summary>
    public class RestaurantOpenTableRuleDTO
    {
        /// <summary>
        /// 添菜规则
        /// </summary>
        public RestaurantOpenTableRule Rule { get; set; }

        /// <summary>
        /// 商品列表
        /// </summary>
        public List<RestaurantOpenTableProduct> Products { get; set; }

        /// <summary>
        /// 区域列表
        /// </summary>
        public List<RestaurantOpenTableArea> Tables { get; set; }
    }
}
