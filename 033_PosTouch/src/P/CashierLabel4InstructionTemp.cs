/*
 * Label template for cashier label printers; its printing work is handed to
 * CashierLabelPrinterTemp. Callers create it through init, fill it with SetParams or the property
 * setters, then call GetCurrentContext. That call copies every field into a
 * CashierLabelPrinterTempModel and prints through the driver path. getDefaultTemplate supplies the
 * placeholder layout, with extra date and storage lines for the pharmacy edition. GetDriveContext
 * returns an empty string.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace PosTouch.P
{
    /// <summary>
    /// 收银系统标签打印(标签打印机)
    /// </summary>
    [Obsolete("指令标签模板和驱动标签模板已经整合移到CashierLabelPrinterTemp")]
    internal class CashierLabel4InstructionTemp : LabelBaseTemp
    {
        /// <summary>
        /// The constructor is private, so instances come only from init.
        /// </summary>
        private CashierLabel4InstructionTemp()
        {
        }
        internal static CashierLabel4InstructionTemp init()
        {
            var templet = new CashierLabel4InstructionTemp();
            return templet;
        }
        /// <summary>
        /// SN
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 导购员名称
        /// </summary>
        public string GuiderName { get; set; }

        /// <summary>
        /// 排号
        /// </summary>
        public string LineUp { get; set; }

        /// <summary>
        /// 送餐地址
        /// </summary>
        public string Deliver { get; set; }

        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal SellPrice { get; set; }

        /// <summary>
        /// 实际价格
        /// </summary>
        public decimal RealPrice { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 商品备注
        /// </summary>
        public string ProductRemark { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 导购员UID
        /// </summary>
        public long GuiderUId { get; set; }

        /// <summary>
        /// 销售时间
        /// </summary>
        public DateTime TimeOfSale { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayMethod { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 返回的条码图片流
        /// </summary>
        public Dictionary<String, Image> OutResult { get; set; }

        /// <summary>
        /// 日序号
        /// </summary>
        public string DaySeq { get; set; }

        /// <summary>
        /// 自营平台
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public long? ShelfLife { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public string CurrentDate { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public string ExpirationDate { get; set; }

        /// <summary>
        /// 配方
        /// </summary>
        public string Attribute2 { get; set; }

        /// <summary>
        /// 储存方式
        /// </summary>
        public string Attribute3 { get; set; }

        /// <summary>
        /// Copies the label values into the properties. Unit, ProductionDate, ShelfLife and
        /// OutResult are not parameters and keep whatever their setters last gave them.
        /// </summary>
        public void SetParams(string sn, string lineUp, string deliver, string productName,
            string payMethod, decimal totalAmount, decimal quantity,
            decimal sellPrice, decimal realPrice, decimal discount, string productRemark,
            Cashier cashier, string guiderName, string barcode, long guiderUId, DateTime timeOfSale, string daySeq,
            string platform, string currentDate, string expirationDate, string attribute2, string attribute3)
        {
            SN = sn;
            LineUp = lineUp;
            Deliver = deliver;
            ProductName = productName;
            this.PayMethod = payMethod;
            this.GuiderName = guiderName;
            this.TotalAmount = totalAmount;
            this.Quantity = quantity;
            this.SellPrice = sellPrice;
            this.RealPrice = realPrice;
            this.Discount = discount;
            this.ProductRemark = productRemark?.Replace("¥", "¥");
            this.TimeOfSale = timeOfSale;
            this.Cashier = cashier;
            this.Barcode = barcode;
            this.GuiderUId = guiderUId;
            this.DaySeq = daySeq;
            //自营平台
            this.Platform = platform?.Replace("MEITUAN_WAIMAI", "美团外卖").Replace("ELEME_WAIMAI", "饿了么").Replace("BAIDU_WAIMAI", "百度外卖").Replace("ELEBE_WAIMAI", "饿了么零售")
                .Replace("KOUBEI_WAIMAI", "口碑外卖").Replace("OBBEVAN_WAIMAI", "抖音外卖（随心团）").Replace("JDDJ_MIAOSONG", "京东秒送").Replace("OBBEVAN_HOUR", "抖音小时达");
            this.CurrentDate = currentDate;
            this.ExpirationDate = expirationDate;
            this.Attribute2 = attribute2;
            this.Attribute3 = attribute3;
        }

        /// <summary>
        /// Placeholders use the #{name} form. The four pharmacy lines are added only when the
        /// industry version is Pharmacy.
        /// </summary>
        protected override string getDefaultTemplate()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("  #{店名}\r\n");
            sb.Append("单号:#{单号}\r\n");
            sb.Append("品名:#{商品名称}\r\n");
            sb.Append("价格:#{价格}\r\n");
            sb.Append("销售时间:#{销售时间}\r\n");
            sb.Append("点送方式:#{点送方式}\r\n");
            if (PosClientContext.IndustryVersion == IndustryVersion.Pharmacy)
            {
                sb.Append("当前日期:#{当前日期}\r\n");
                sb.Append("保质期:#{新保质期}\r\n");
                sb.Append("配方:#{自定义2}\r\n");
                sb.Append("储存方式:#{自定义3}\r\n");
            }
            
            sb.Append("备注:#{备注}\r\n");
            sb.Append("  #{页码}");
            return sb.ToString();
        }

        /// <summary>
        /// init builds a new instance and its result is not used, so this instance's values stay as
        /// they are.
        /// </summary>
        internal override bool ClearTemplate()
        {
            init();
            return true;
        }

        internal override string GetDriveContext()
        {
            //目前没有用到
            return "";
        }

        internal override string GetCurrentContext()
        {
            // Each property, including those not set by SetParams, is copied into the model. The
            // print parameters select the driver print type and the cashierLabel4Instruction.dpt
            // template file.
            CashierLabelPrinterTemp temp = new CashierLabelPrinterTemp(new CashierLabelPrinterTempModel()
            {
                Attribute2 = this.Attribute2,
                Attribute3 = this.Attribute3,
                Barcode = this.Barcode,
                Cashier = Cashier,
                CurrentDate = this.CurrentDate,
                DaySeq = DaySeq,
                Deliver = Deliver,
                Discount = Discount,
                ExpirationDate = this.ExpirationDate,
                GuiderName = this.GuiderName,
                GuiderUId = this.GuiderUId,
                LineUp = this.LineUp,
                OutResult = OutResult,
                PayMethod = PayMethod,
                Platform = Platform,
                ProductionDate = ProductionDate,
                ProductName = ProductName,
                ProductRemark = ProductRemark,
                Quantity = Quantity,
                RealPrice = RealPrice,
                SellPrice = SellPrice,
                ShelfLife = ShelfLife,
                SN = SN,
                TimeOfSale = this.TimeOfSale,
                TotalAmount = TotalAmount,
                Unit = Unit
            },
            new CashierPrintParams() { PrintType = PrintTypeEnum.Drive, FileName = "cashierLabel4Instruction.dpt" });
            return temp.GetPrintContext();
        }

        /// <summary>
        /// Adds nothing to the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
