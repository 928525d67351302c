using System;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// The template members of the e-invoice slip that the built BaseTemp asks for: its text layout
    /// (store name, order number, time, amount and the invoice QR code, as InvoiceDataReader's
    /// default) and the reset after it was queued.
    /// </summary>
    partial class InvoiceTemplate
    {
        internal override bool ClearTemplate()
        {
            Sn = null;
            Datetime = null;
            TakeMoney = null;
            InvoiceApiUrl = null;
            LineUp = null;
            InvoiceAmount = 0m;
            return true;
        }

        internal override string GetDriveContext()
        {
            return GetCurrentContext();
        }

        internal override string GetCurrentContext()
        {
            return "[$#{店名}$]-align<center>-font<large>-blod<true>" + Environment.NewLine
                + Environment.NewLine
                + "订单号：#{订单号}" + Environment.NewLine
                + "下单时间：#{下单时间}" + Environment.NewLine
                + "订单金额：#{订单金额}" + Environment.NewLine
                + Environment.NewLine
                + "扫码开票" + Environment.NewLine
                + "#QRC{#{电子发票}}-size<200*200>" + Environment.NewLine;
        }
    }
}
