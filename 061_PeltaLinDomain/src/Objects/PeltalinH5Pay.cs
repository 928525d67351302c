/*
 * Maps a data row to an H5 pay record holding sn, pay method code and name, amount and comment. A
 * separate class holds the H5 pay display flags as plain integers.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class PeltalinH5Pay
    {
        public string Sn { get; set; }
        public int PayMethodCode { get; set; }
        public string PayMethodName { get; set; }
        public decimal PayAmount { get; set; }
        public string Comment { get; set; }


        /// <summary>
        /// Each column is read by the lower-camel name written here through the GetValue extension,
        /// so these names must match the source table's columns; the amount is read as decimal and
        /// the code as int.
        /// </summary>
        public static PeltalinH5Pay Create(DataRow row)
        {
            return new PeltalinH5Pay
            {
                Sn = row.GetValue<string>("sn"),
                PayMethodCode = row.GetValue<int>("payMethodCode"),
                PayMethodName = row.GetValue<string>("payMethodName"),
                PayAmount = row.GetValue<decimal>("payAmount"),
                Comment = row.GetValue<string>("comment")
            };
        }
    }

    public class PeltalinH5PayConfig
    {
        /// <summary>
        /// 通用：收款码是否显示
        /// </summary>
        public int visible { get; set; }

        /// <summary>
        /// 统一下单支付 支付宝：充值规则是否显示
        /// </summary>
        public int showRechargeRule { get; set; }

        /// <summary>
        /// 统一下单支付 支付宝：充值小票是否打印
        /// </summary>
        public int posTicketPrint { get; set; }
    }
}
