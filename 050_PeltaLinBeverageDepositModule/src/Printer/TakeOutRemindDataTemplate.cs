/*
 * Data object for the take-out reminder slip. SetTemplate stores the deposit order number,
 * customer name, phone and table, stamps PrintDateTime with the local time at the moment of the
 * call, and then fills the item rows. Each row carries only product name, attribute and
 * TakeoutQuantity. The TemplateField names match the placeholders of TakeOutRemindDataReader.
 */
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.BeverageDepositModule.Printer
{

    class TakeOutRemindDataTemplate : BaseTemp
    {
        internal void SetTemplate(string beverageDepositOrderNo, string consumerName, string consumerTel, string consumptionTable, IEnumerable<OrderItemEditorViewModel> items)
        {
            this.BeverageDepositOrderNo = beverageDepositOrderNo;
            this.ConsumerName = consumerName;
            this.ConsumerTel = consumerTel;
            this.ConsumptionTable = consumptionTable;
            this.PrintDateTime = DateTime.Now;
            this.SetItems(items);
        }
        /// <summary>
        /// Unlike TakeOutDepositTicketTemplate, this copies every item without checking IsTakeOut,
        /// so each item passed in gets a row, even one whose TakeoutQuantity is zero. A null or
        /// empty input returns early and leaves TicketItems as it was.
        /// </summary>
        protected virtual void SetItems(IEnumerable<OrderItemEditorViewModel> items)
        {
            if (items == null || items.Count() == 0) return;
            this.TicketItems = new List<TicketItemTemp>();
            foreach (var item in items)
            {
                this.TicketItems.Add(new TicketItemTemp()
                {
                    ProductName = item.ProductName,
                    Attribute = item.Attribute,
                    TakeoutQuantity = item.TakeoutQuantity,
                });
            }
        }

        [TemplateField("顾客姓名")]
        public string ConsumerName { get; set; }

        [TemplateField("顾客电话")]
        public string ConsumerTel { get; set; }

        [TemplateField("桌台")]
        public string ConsumptionTable { get; set; }

        [TemplateField("打印时间")]
        public DateTime PrintDateTime { get; set; }

        [TemplateField("存酒单号")]
        public string BeverageDepositOrderNo { get; set; }

        [TemplateList]
        internal List<TicketItemTemp> TicketItems { get; set; }
        internal class TicketItemTemp
        {
            [TemplateField("商品名称")]
            public string ProductName { get; set; }

            [TemplateField("规格")]
            public string Attribute { get; set; }

            [TemplateField("取出瓶数")]
            public decimal TakeoutQuantity { get; set; }
        }

        /// <summary>
        /// These BaseTemp overrides return fixed values and do no work.
        /// </summary>
        internal override bool ClearTemplate() => true;
        internal override string GetDriveContext() => string.Empty;
        internal override string GetCurrentContext() => string.Empty;
    }
}
