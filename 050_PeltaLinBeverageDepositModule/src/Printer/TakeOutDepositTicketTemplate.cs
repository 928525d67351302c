/*
 * Take-out ticket data: adds the take-out time and overrides SetItems so only items flagged
 * IsTakeOut become rows. Each row's DepositQuantity holds the item's TakeoutQuantity, so the
 * ticket's 瓶数 column shows the number of bottles taken out, not the number still deposited.
 */
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.BeverageDepositModule.Printer
{

    class TakeOutDepositTicketTemplate : BeverageDepositTicketTemplate
    {
        [TemplateField("取出时间")]
        public DateTime TakeOutDateTime { get; set; }
        protected override void SetItems(IEnumerable<OrderItemEditorViewModel> items)
        {
            // A null or empty input leaves TicketItems unchanged. A non-empty input where no item
            // is flagged produces an empty list rather than null.
            if (items == null || items.Count() == 0) return;
            this.TicketItems = new List<TicketItemTemp>();
            foreach (var item in items)
            {
                if (item.IsTakeOut)
                {
                    this.TicketItems.Add(new TicketItemTemp()
                    {
                        ProductName = item.ProductName,
                        Attribute = item.Attribute,
                        ResidualRate = item.ResidualRate,
                        DepositQuantity = item.TakeoutQuantity,
                        ExpiredDateTime = item.ExpiredDateTime
                    });
                }

            }
        }
    }
}
