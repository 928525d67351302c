/*
 * Records one operation on a deposited beverage line, such as a take-out or an added deposit, as a
 * plain settable record with no logic; it carries the order and log UIDs, the affected product,
 * the quantity moved and the quantity left afterwards.
 */
namespace PeltaLin.Domain.Objects
{
    using Newtonsoft.Json;
    using System;
    using PeltaLin.Domain;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Extensions;
    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Update;
    /// <summary>
    /// The class name keeps a lower-case "i", unlike the file name; beverageDepositOrderItemId is
    /// an int, the same type as BeverageDepositOrderItem.id.
    /// </summary>
    public class BeverageDepositOrderLogitem
    {
        //主键ID自增
        public int id { get; set; }
        //用户ID
        public int userId { get; set; }
        //BeveragedepositoperatelogUid 存酒订单操作记录 UID
        public long beveragedepositoperatelogUid { get; set; }
        //BeveragedepositorderUid 存酒订单UID
        public long beveragedepositorderUid { get; set; }
        //存酒单id
        public int beverageDepositOrderItemId { get; set; }
        //操作类型 0：提取 1：增加存酒
        public int operateType { get; set; }
        //操作时间
        public DateTime operateDateTime { get; set; }
        //ProductUid 商品UID
        public long productUid { get; set; }
        //残量比例
        public decimal residualRate { get; set; }
        //提取数量
        public decimal operateQuantity { get; set; }
        //操作后剩满数量
        public decimal afterOperateQuantity { get; set; }
        //存酒订单的商品备注
        public string remark { get; set; }
        //商品名字
        public string productName { get; set; }
    }
}
