using PeltaLin.Domain.Objects;
using System;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// 吊牌打印临时数据
    /// </summary>
    public class PriceTagPrinterTempModel
    {

        /// <summary>
        /// 打印商品
        /// </summary>
        public Product P { get; set; }

        /// <summary>
        /// 打印份数
        /// </summary>
        public int? printQuantity { get; set; }

        /// <summary>
        /// 打印日期
        /// </summary>
        public DateTime TimeOfPrint { get; set; } = DateTime.Now;
        /// <summary>
        /// 打印日期
        /// </summary>
        public string CurrentDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
