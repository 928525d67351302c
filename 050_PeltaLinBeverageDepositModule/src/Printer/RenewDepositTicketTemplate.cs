/*
 * Deposit ticket data plus order number and renewal time, which fill the two extra header
 * placeholders of RenewDepositTicketDataReader.
 */
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;

namespace PeltaLin.BeverageDepositModule.Printer
{
    class RenewDepositTicketTemplate : BeverageDepositTicketTemplate
    {
        [TemplateField("存酒单号")]
        public string OrderNo { get; set; }

        [TemplateField("续存时间")]
        public DateTime RenewDateTime { get; set; }
    }
}
