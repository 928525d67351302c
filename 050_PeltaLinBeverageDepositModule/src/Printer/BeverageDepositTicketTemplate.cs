/*
 * Data object for the multi-item deposit ticket that BeverageDepositTicketDataReader lays out.
 * SetTemplate stores the header strings and then calls the virtual SetItems, which turns each
 * OrderItemEditorViewModel into a TicketItemTemp row. The TemplateField names here are the
 * placeholder keys the reader's template uses, and TicketItems is the TemplateList that fills its
 * #item block. Subclasses add header fields or override SetItems to choose which rows appear and
 * which quantity they show.
 */
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.BeverageDepositModule.Printer
{

    class BeverageDepositTicketTemplate : BaseTemp
    {
        internal void SetTemplate(string consumerName, string consumerTel, string consumptionTable, string cabinet, IEnumerable<OrderItemEditorViewModel> items, string remark)
        {
            this.ConsumerName = consumerName;
            this.ConsumerTel = consumerTel;
            this.ConsumptionTable = consumptionTable;
            this.Cabinet = cabinet;
            this.Remark = remark;
            this.SetItems(items);
        }
        protected virtual void SetItems(IEnumerable<OrderItemEditorViewModel> items)
        {
            // A null or empty sequence returns before the list is created, so TicketItems stays
            // null on a new instance, or keeps earlier rows if SetTemplate is called again.
            // Count() enumerates the sequence once, and the foreach enumerates it again.
            if (items == null || items.Count() == 0) return;
            this.TicketItems = new List<TicketItemTemp>();
            foreach (var item in items)
            {
                this.TicketItems.Add(new TicketItemTemp()
                {
                    ProductName = item.ProductName,
                    Attribute = item.Attribute,
                    ResidualRate = item.ResidualRate,
                    DepositQuantity = item.DepositQuantity,
                    ExpiredDateTime = item.ExpiredDateTime
                });
            }
        }

        [TemplateField("顾客姓名")]
        public string ConsumerName { get; set; }

        [TemplateField("顾客电话")]
        public string ConsumerTel { get; set; }

        [TemplateField("桌台")]
        public string ConsumptionTable { get; set; }

        [TemplateField("酒柜")]
        public string Cabinet { get; set; }

        [TemplateField("备注")]
        public string Remark { get; set; }

        /// <summary>
        /// The TemplateList attribute marks this list as the row source for the #item section of
        /// the layout.
        /// </summary>
        [TemplateList]
        internal List<TicketItemTemp> TicketItems { get; set; }
        /// <summary>
        /// One printed row. Its field names must match the placeholders inside the reader's #item
        /// block.
        /// </summary>
        internal class TicketItemTemp
        {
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

        /// <summary>
        /// These BaseTemp overrides return fixed values and do no work.
        /// </summary>
        internal override bool ClearTemplate() => true;
        internal override string GetDriveContext() => string.Empty;
        internal override string GetCurrentContext() => string.Empty;
    }
}
