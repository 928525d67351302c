/*
 * Data object for a single-item beverage deposit label. SetTemplate copies the customer, table,
 * cabinet and remark strings, then copies product fields from one OrderItemEditorViewModel. Each
 * property carries a TemplateField attribute whose name is the key the print template analyzer
 * uses to find its value. The expiry date uses the "yyyy-MM-dd" format on the attribute.
 */
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;

namespace PeltaLin.BeverageDepositModule.Printer
{

    class BeverageDepositLabelTemplate
    {
        internal void SetTemplate(string consumerName, string consumerTel, string consumptionTable, string cabinet, OrderItemEditorViewModel item, string remark)
        {
            this.ConsumerName = consumerName;
            this.ConsumerTel = consumerTel;
            this.ConsumptionTable = consumptionTable;
            this.Cabinet = cabinet;
            this.Remark = remark;
            // With a null item the product properties are not touched, so they keep their defaults
            // or the values from an earlier SetTemplate call on the same instance.
            if (item != null)
            {
                this.ProductName = item.ProductName;
                this.Attribute = item.Attribute;
                this.ResidualRate = item.ResidualRate;
                this.DepositQuantity = item.DepositQuantity;
                this.ExpiredDateTime = item.ExpiredDateTime;
            }
        }

        [TemplateField("顾客姓名")]
        public string ConsumerName { get; set; }

        [TemplateField("顾客电话")]
        public string ConsumerTel { get; set; }

        [TemplateField("消费桌台")]
        public string ConsumptionTable { get; set; }

        [TemplateField("存入酒柜")]
        public string Cabinet { get; set; }

        [TemplateField("备注")]
        public string Remark { get; set; }

        [TemplateField("商品名称")]
        public string ProductName { get; set; }

        [TemplateField("规格")]
        public string Attribute { get; set; }

        [TemplateField("余量")]
        public decimal ResidualRate { get; set; }

        [TemplateField("瓶数")]
        public decimal DepositQuantity { get; set; }

        [TemplateField("过期时间", Format = "yyyy-MM-dd")]
        public DateTime? ExpiredDateTime { get; set; }
    }
}
