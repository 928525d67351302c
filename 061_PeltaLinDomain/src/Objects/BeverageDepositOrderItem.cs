/*
 * Describes one product line of a beverage deposit order as a plain settable record with no logic:
 * quantities and the residual rate are decimals, both dates are nullable, and operateType, status
 * and backToProductStock are integer codes whose meanings appear only in the field comments.
 */
namespace PeltaLin.Domain.Objects
{
    using Newtonsoft.Json;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using PeltaLin.Domain;
    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

    /// <summary>
    /// Instances travel inside BeverageDepositOrderDto as its items and addItems lists; the
    /// operateType codes here differ from those on BeverageDepositOrderLogitem, so the two fields
    /// must not be compared directly.
    /// </summary>
    public class BeverageDepositOrderItem
    {
        //主键自增Id
        public int id { get; set; }
        //用户ID
        public int userId { get; set; }
        //BeveragedepositorderUid 存酒订单 UID
        public long beveragedepositorderUid { get; set; }
        //开始存酒时间
        public DateTime? depositDateTime { get; set; }
        //剩余数量
        public decimal remainQuantity { get; set; }
        //ProductUid 商品UID
        public long productUid { get; set; }
        //操作类型 0：存剩 1：寄存
        public int operateType { get; set; }
        //存入的残量比例
        public decimal residualRate { get; set; }
        //存入的数量
        public decimal depositQuantity { get; set; }
        //存酒订单的商品备注
        public string remark { get; set; }
        //过期时间
        public DateTime? expiredDateTime { get; set; }
        //标记号
        public string markNumber { get; set; }
        //取出时是否退回货架库存 1：退回
        public int backToProductStock { get; set; }
        //状态 0=存入中，1=已提取 2:已过期
        public int status { get; set; }
    }
}
