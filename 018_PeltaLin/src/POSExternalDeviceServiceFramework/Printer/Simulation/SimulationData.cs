/*
 * Holds one static dictionary of sample ticket values keyed by template field names, for rendering
 * templates without real sales data. The static constructor fills it once. Scalar fields hold
 * strings, decimals or ints. Row fields such as the goods list and the nutrition table hold lists
 * of per-row dictionaries. TicketDatas exposes the same dictionary to every caller.
 * PretreatmentKey names an entry that SimulationDataProvider looks up for a pretreatment delegate,
 * and this class never adds that entry.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Simulation
{
    public class SimulationData
    {
        /// <summary>
        /// Keys must be unique, because Add throws on a repeat. That would make type initialization
        /// fail, and every later use of SimulationData would then throw
        /// TypeInitializationException.
        /// </summary>
        static readonly Dictionary<string, object> ticketDatas = new Dictionary<string, object>();
        /// <summary>
        /// 预处理
        /// </summary>
        public const string PretreatmentKey = "Pretreatment";
        /// <summary>
        /// Runs once, before the first access to any static member, so the data is filled before
        /// TicketDatas is read.
        /// </summary>
        static SimulationData()
        {
            InitTicketData();
        }

        static void InitTicketData()
        {
            #region Ticket数据源

            ticketDatas.Add("收银员姓名", "王小明");
            ticketDatas.Add("收银员工号", "1001");
            ticketDatas.Add("导购员", "王小明");
            ticketDatas.Add("导购员编号", "1001");
            ticketDatas.Add("流水号", "12345678");
            ticketDatas.Add("牌号", "601");
            ticketDatas.Add("点送方式", "配送");

            //时间
            ticketDatas.Add("打印时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("预约时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("结账时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("当前时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("下单时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("到店时间", DateTime.Now.ToString("G"));
            // Stored as the string "180", so a numeric format passed to the provider's Read has no
            // effect on it.
            ticketDatas.Add("保质期", "180");

            //商品原价合计表
            var goodsList = new List<Dictionary<string, object>>();
            var goods = new Dictionary<string, object>();
            goods.Add("商品名称", "西瓜");
            // Decimal keeps its scale: 10.00M prints as "10.00" while 8M prints as "8", which
            // changes the output when no format is given.
            goods.Add("原价", 10.00M);
            goods.Add("折后价", 8.00M);
            goods.Add("数量", 1);
            // The subtotal equals the discounted price times the quantity: 8.00 × 1 = 8.
            goods.Add("小计", 8M);
            goodsList.Add(goods);
            goods = new Dictionary<string, object>();
            goods.Add("商品名称", "苹果");
            goods.Add("原价", 10.00M);
            goods.Add("折后价", 8.00M);
            goods.Add("数量", 1);
            goods.Add("小计", 8.00M);
            goodsList.Add(goods);
            // The same list object is also registered under the goods-information key below, so
            // both fields list the same two rows, and a change through one is seen through the
            // other.
            ticketDatas.Add("商品清单", goodsList);

            //{商品信息[D0D1-含汤排骨,无汤排骨,猪腿,猪尾]}
            ticketDatas.Add("商品信息", goodsList);
            //备注
            ticketDatas.Add("备注", "备注信息");
            //总计
            ticketDatas.Add("总计", 10.00M);
            //总数
            ticketDatas.Add("总数", 1);
            //应收
            ticketDatas.Add("应收", 8M);
            //支付方式
            ticketDatas.Add("支付方式", "微信支付、支付宝");

            //实收
            ticketDatas.Add("实收", 10.00M);
            //找零
            ticketDatas.Add("找零", 2M);

            //节省金额
            ticketDatas.Add("节省金额", 2M);

            //“整单折扣：“+(整单折扣)+折
            ticketDatas.Add("整单折扣", 2.00M);

            //“订单优惠：\n“+{订单优惠}
            //订单优惠问题：促销活动或会员的优惠情况，如下：
            //【满2件半价】      -￥10.00
            ticketDatas.Add("订单优惠", "【满2件半价】      -￥10.00");

            //“优惠券使用明细：\n“+{优惠券使用明细}
            //优惠券使用详情：
            //【无门槛优惠券】 ×  2       -￥20
            ticketDatas.Add("优惠券使用明细", "【无门槛优惠券】 ×  2       -￥20");

            //本单欠款
            ticketDatas.Add("本单欠款", 0.00M);

            //替代235的商品折前总计
            ticketDatas.Add("商品原价小计", 10.00M);

            //会员
            ticketDatas.Add("会员姓名", "阿Q");
            ticketDatas.Add("会员号", "123456");
            // Balance and points are decimals, so a template can apply numeric formats to them.
            ticketDatas.Add("余额", 888.00M);
            ticketDatas.Add("积分", 666.00M);

            //本次积分
            ticketDatas.Add("消耗积分", 200);
            // Spent points and earned points are ints, unlike the decimal point balance above.
            ticketDatas.Add("本次积分", 500);

            //店铺相关
            ticketDatas.Add("店址", "示例市示例区示例路100号");
            ticketDatas.Add("店名", "示例旗舰店");
            ticketDatas.Add("联系电话", "18000000000");
            ticketDatas.Add("电话", "18000000000");

            //模糊手机号
            ticketDatas.Add("模糊手机号", "180****0000");

            //办会员卡优惠提示
            ticketDatas.Add("办会员卡优惠提示", "如果您加入本店会员，此单可为您节省n元，更多优惠请咨询服务员");

            // The category count of 2 matches the two rows in the goods list.
            ticketDatas.Add("品类", "水果");
            ticketDatas.Add("品类数量", 2);
            ticketDatas.Add("批次号", "20220331");
            ticketDatas.Add("规格", "kg");
            ticketDatas.Add("商品规格", "kg");
            ticketDatas.Add("口味原价", 10.00M);
            ticketDatas.Add("单品备注", "单品备注");
            ticketDatas.Add("颜色尺码", "颜色尺码");
            ticketDatas.Add("条码", "12345678");
            //批发模式下商品原价
            ticketDatas.Add("批发模式下商品原价", 10M);
            ticketDatas.Add("税后单价", 10M);
            ticketDatas.Add("税费", 1M);
            ticketDatas.Add("会员价", 8M);
            ticketDatas.Add("会员价小计", 8M);
            // Consistent with the neighbouring entries: price before tax 10 plus tax 1 gives 11.
            ticketDatas.Add("含税单价", 11M);
            ticketDatas.Add("不含税单价", 10M);
            ticketDatas.Add("商品税费", 1M);
            // This top-level quantity is separate from the quantity column inside each goods row,
            // since they live in different dictionaries.
            ticketDatas.Add("数量", 1);
            ticketDatas.Add("单位", "kg");
            ticketDatas.Add("货号", "12345");
            ticketDatas.Add("单据号", "12345678");
            ticketDatas.Add("单号", "12345678");
            ticketDatas.Add("网单流水号", "12345678");
            ticketDatas.Add("订单序号", "12345678");
            ticketDatas.Add("就餐人数", 1);
            ticketDatas.Add("就餐时长", 1M);

            //整单统计数据
            ticketDatas.Add("含税总计", 11M);
            ticketDatas.Add("会员价总计", 10M);
            ticketDatas.Add("商品抹零后总计", 10M);
            ticketDatas.Add("总件数", 1);
            ticketDatas.Add("优惠金额含四舍五入金额", 10M);
            ticketDatas.Add("优惠金额不含四舍五入金额", 10M);
            ticketDatas.Add("四舍五入金额", 10M);
            ticketDatas.Add("抹零", 1M);
            ticketDatas.Add("存零", 1M);
            ticketDatas.Add("服务费", 10M);

            // Three rows with the same six columns. The variable is reassigned for each row, so
            // each list entry is its own dictionary.
            var nutritionListData = new List<Dictionary<string, object>>();
            var nutritionData = new Dictionary<string, object>();
            nutritionData.Add("用品成份", "蛋白质");
            nutritionData.Add("数值", 10M);
            nutritionData.Add("单位", "g");
            nutritionData.Add("项目", "蛋白质");
            nutritionData.Add("含量", 10M);
            nutritionData.Add("每日摄入量", "g");
            nutritionListData.Add(nutritionData);
            nutritionData = new Dictionary<string, object>();
            nutritionData.Add("用品成份", "脂肪");
            nutritionData.Add("数值", 2.5M);
            nutritionData.Add("单位", "g");
            nutritionData.Add("项目", "脂肪");
            nutritionData.Add("含量", 10M);
            nutritionData.Add("每日摄入量", "g");
            nutritionListData.Add(nutritionData);
            nutritionData = new Dictionary<string, object>();
            nutritionData.Add("用品成份", "碳水化合物");
            nutritionData.Add("数值", 78.6M);
            nutritionData.Add("单位", "g");
            nutritionData.Add("项目", "碳水化合物");
            nutritionData.Add("含量", 10M);
            nutritionData.Add("每日摄入量", "g");
            nutritionListData.Add(nutritionData);
            ticketDatas.Add("营养成分", nutritionListData);

            ticketDatas.Add("商品售价合计", 10M);
            ticketDatas.Add("电子发票", "王小明电子发票");
            ticketDatas.Add("消费前余额", 200M);
            ticketDatas.Add("用户信息", "阿Q");
            ticketDatas.Add("预付卡余额", 100M);
            ticketDatas.Add("支付优惠", 10M);
            ticketDatas.Add("会员等级", "普通会员");
            ticketDatas.Add("美团订单一维码", "12345678");
            ticketDatas.Add("网单发票抬头", "网单发票抬头");
            ticketDatas.Add("网单发票税号", "12345678");

            #endregion
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so any change a caller makes is seen by all
        /// later readers.
        /// </summary>
        public static Dictionary<string, object> TicketDatas { get { return ticketDatas; } }
    }
}
