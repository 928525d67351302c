/*
 * Builds once, in a static constructor, a fixed dictionary of sample ticket values keyed by
 * Chinese field names, used as the model for simulated test prints. Values are strings, ints and
 * decimals. The product and nutrition tables are lists of per-row dictionaries. TicketDatas
 * returns this one shared instance, so a change made by any caller is seen by every later caller.
 * PretreatmentKey names the entry where SimulationDataProvider looks for a PretreatmentHandle, but
 * this class adds no such entry.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Simulation
{
    /// <summary>
    /// 仿真测试的数据集合
    /// </summary>
    public class SimulationData
    {
        /// <summary>
        /// 打印数据集合
        /// </summary>
        private static readonly Dictionary<string, object> ticketDatas;

        /// <summary>
        /// 预处理Key
        /// </summary>
        public const string PretreatmentKey = @"Pretreatment";

        /// <summary>
        /// Runs once, before the first use of TicketDatas. Reading the const PretreatmentKey does
        /// not trigger it, because constants are compiled into the caller. If any Add here throws,
        /// the type fails to initialise and every later access throws TypeInitializationException.
        /// </summary>
        static SimulationData()
        {
            // The dictionary must exist before InitTicketData fills it.
            ticketDatas = new Dictionary<string, object>();

            InitTicketData();
        }

        /// <summary>
        /// 初始化打印数据模型
        /// </summary>
        private static void InitTicketData()
        {
            // Dictionary.Add throws on a duplicate key, so every top-level key added here must be
            // unique. Nested row dictionaries have their own keys, which is why "数量" and "单位" can
            // appear both in a row and at the top level.
            ticketDatas.Add("收银员姓名", "林小乐");
            ticketDatas.Add("收银员工号", "1001");
            ticketDatas.Add("导购员", "林小乐");
            ticketDatas.Add("导购员编号", "1001");
            ticketDatas.Add("流水号", "12345678");
            ticketDatas.Add("牌号", "601");
            ticketDatas.Add("点送方式", "配送");
            // Each time is formatted once, at initialisation, with the culture's general "G"
            // pattern and stored as a string. So the times stay fixed for the life of the process,
            // and a format passed to Read does not apply to them.
            ticketDatas.Add("打印时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("预约时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("结账时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("当前时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("下单时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("到店时间", DateTime.Now.ToString("G"));
            ticketDatas.Add("保质期", "180");
            // Each product row is its own dictionary. productItem gets a new instance before each
            // row, so rows never share entries.
            var productCells = new List<Dictionary<string, object>>();
            var productItem = new Dictionary<string, object>();
            productItem.Add("商品名称", "西瓜");
            // Storing money as decimal makes it IFormattable, so a format such as "0.00" in
            // SimulationDataProvider.Read turns 10 into "10.00".
            productItem.Add("原价", (decimal)10);
            productItem.Add("折后价", (decimal)8.0);
            productItem.Add("数量", 1);
            productItem.Add("小计", (decimal)8.0);
            productCells.Add(productItem);
            productItem = new Dictionary<string, object>();
            productItem.Add("商品名称", "苹果");
            productItem.Add("原价", (decimal)10);
            productItem.Add("折后价", (decimal)8.0);
            productItem.Add("数量", 1);
            productItem.Add("小计", (decimal)8.0);
            productCells.Add(productItem);
            // Both keys point to the same list instance, so a template can use either name, and a
            // change made through one key is visible through the other.
            ticketDatas.Add("商品清单", productCells);
            ticketDatas.Add("商品信息", productCells);
            ticketDatas.Add("备注", "备注信息");
            // The totals are fixed literals and are not computed from the product rows above; for
            // example, 总计 is 10 while the row 小计 values add up to 16.
            ticketDatas.Add("总计", (decimal)10);
            ticketDatas.Add("总数", 1);
            ticketDatas.Add("应收", (decimal)8);
            ticketDatas.Add("支付方式", "微信支付、支付宝");
            ticketDatas.Add("实收", (decimal)10);
            ticketDatas.Add("找零", (decimal)2);
            ticketDatas.Add("节省金额", (decimal)2);
            ticketDatas.Add("整单折扣", (decimal)2);
            ticketDatas.Add("订单优惠", "【满2件半价】      -￥10.00");
            ticketDatas.Add("优惠券使用明细", "【无门槛优惠券】 ×  2       -￥20");
            ticketDatas.Add("本单欠款", (decimal)0);
            ticketDatas.Add("商品原价小计", (decimal)10);
            ticketDatas.Add("会员姓名", "阿Q");
            ticketDatas.Add("会员号", "123456");
            ticketDatas.Add("余额", (decimal)888.00);
            ticketDatas.Add("积分", (decimal)666.00);
            ticketDatas.Add("消耗积分", 200);
            ticketDatas.Add("本次积分", 500);
            ticketDatas.Add("店址", "示例市示例区示例路1号");
            ticketDatas.Add("店名", "示例旗舰店");
            ticketDatas.Add("联系电话", "18000000000");
            ticketDatas.Add("电话", "18000000000");
            ticketDatas.Add("模糊手机号", "180****0000");
            ticketDatas.Add("办会员卡优惠提示", "如果您加入本店会员，此单可为您节省n元，更多优惠请咨询服务员");
            ticketDatas.Add("品类", "水果");
            ticketDatas.Add("品类数量", 2);
            ticketDatas.Add("批次号", "20220331");
            ticketDatas.Add("规格", "kg");
            ticketDatas.Add("商品规格", "kg");
            ticketDatas.Add("口味原价", (decimal)10);
            ticketDatas.Add("单品备注", "单品备注");
            ticketDatas.Add("颜色尺码", "颜色尺码");
            ticketDatas.Add("条码", "12345678"); ;
            ticketDatas.Add("批发模式下商品原价", (decimal)10);
            ticketDatas.Add("税后单价", (decimal)10);
            ticketDatas.Add("税费", (decimal)1);
            ticketDatas.Add("会员价", (decimal)8);
            ticketDatas.Add("会员价小计", (decimal)8);
            ticketDatas.Add("含税单价", (decimal)11);
            ticketDatas.Add("不含税单价", (decimal)10);
            ticketDatas.Add("商品税费", (decimal)1);
            ticketDatas.Add("数量", 1);
            ticketDatas.Add("单位", "kg");
            ticketDatas.Add("货号", "12345");
            ticketDatas.Add("单据号", "12345678");
            ticketDatas.Add("单号", "12345678");
            ticketDatas.Add("网单流水号", "12345678");
            ticketDatas.Add("订单序号", "12345678");
            ticketDatas.Add("就餐人数", 1);
            ticketDatas.Add("就餐时长", (decimal)1);
            ticketDatas.Add("含税总计", (decimal)11);
            ticketDatas.Add("会员价总计", (decimal)10);
            ticketDatas.Add("商品抹零后总计", (decimal)10);
            ticketDatas.Add("总件数", 1);
            ticketDatas.Add("优惠金额含四舍五入金额", (decimal)10);
            ticketDatas.Add("优惠金额不含四舍五入金额", (decimal)10);
            ticketDatas.Add("四舍五入金额", (decimal)10);
            ticketDatas.Add("抹零", (decimal)1);
            ticketDatas.Add("存零", (decimal)1);
            ticketDatas.Add("服务费", (decimal)10);
            // The nutrition rows reuse the productItem variable, again with a fresh dictionary
            // before each row.
            var keyValuePairs = new List<Dictionary<string, object>>();
            productItem = new Dictionary<string, object>();
            productItem.Add("用品成份", "蛋白质");
            productItem.Add("数值", (decimal)10);
            productItem.Add("单位", "g");
            productItem.Add("项目", "蛋白质");
            productItem.Add("含量", (decimal)10);
            productItem.Add("每日摄入量", "g");
            keyValuePairs.Add(productItem);
            productItem = new Dictionary<string, object>();
            productItem.Add("用品成份", "脂肪");
            productItem.Add("数值", (decimal)2.5);
            productItem.Add("单位", "g");
            productItem.Add("项目", "脂肪");
            productItem.Add("含量", (decimal)10);
            productItem.Add("每日摄入量", "g");
            keyValuePairs.Add(productItem);
            productItem = new Dictionary<string, object>();
            productItem.Add("用品成份", "碳水化合物");
            productItem.Add("数值", (decimal)78.6);
            productItem.Add("单位", "g");
            productItem.Add("项目", "碳水化合物");
            productItem.Add("含量", (decimal)10);
            productItem.Add("每日摄入量", "g");
            keyValuePairs.Add(productItem);
            // Stored as a list of dictionaries, so it is read through ReadCollection in the same
            // way as the product list.
            ticketDatas.Add("营养成分", keyValuePairs);
            ticketDatas.Add("商品售价合计", (decimal)10);
            ticketDatas.Add("电子发票", "林小乐电子发票");
            ticketDatas.Add("消费前余额", (decimal)200);
            ticketDatas.Add("用户信息", "阿Q");
            ticketDatas.Add("预付卡余额", (decimal)100);
            ticketDatas.Add("支付优惠", (decimal)10);
            ticketDatas.Add("会员等级", "普通会员");
            ticketDatas.Add("美团订单一维码", "12345678");
            ticketDatas.Add("网单发票抬头", "网单发票抬头");
            ticketDatas.Add("网单发票税号", "12345678");
        }

        /// <summary>
        /// 获取小票数据集合
        /// </summary>
        public static Dictionary<string, object> TicketDatas => ticketDatas;
    }
}
