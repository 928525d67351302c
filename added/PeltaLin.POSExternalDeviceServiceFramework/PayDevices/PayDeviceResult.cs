/*
 * Holds a pay device's transaction outcome, all as text except CreateDate and TicketPaymentUid.
 * Create fills it from one DataRow, column by column, through Text, so a row from a table that
 * lacks some columns still gives a result, with those fields left null. TranType and BankCardType
 * are not read by Create and stay null on results built that way.
 */
using System;
using System.Data;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// 支付设备返回的交易结果；RetCode 为 "00" 表示交易成功
    /// </summary>
    public class PayDeviceResult
    {
        public string RetCode { get; set; }

        public string Message { get; set; }

        public string Amount { get; set; }

        public string Currency { get; set; }

        public string BankNO { get; set; }

        public string BankCard { get; set; }

        public string BankCardType { get; set; }

        public string CertificateNumber { get; set; }

        public string MerchantNumber { get; set; }

        public string TerminalNumber { get; set; }

        public string BatchNumber { get; set; }

        public string TradingDate { get; set; }

        public string TradingTime { get; set; }

        public string TradingRefNumber { get; set; }

        public string AuthorizationNumber { get; set; }

        public string SettlementDate { get; set; }

        public string Lrc { get; set; }

        public string TranType { get; set; }

        public string PaymentMode { get; set; }

        public string InvoiceNumber { get; set; }

        public string MerchantTradeNumber { get; set; }

        public string TransTicketNo { get; set; }

        public DateTime CreateDate { get; set; }

        public string OrderUId { get; set; }

        public long TicketPaymentUid { get; set; }

        /// <summary>
        /// 由 unionPayResult 表的一行创建结果
        /// </summary>
        public static PayDeviceResult Create(DataRow row)
        {
            // row must not be null, since Text reads row.Table for every column. A createDate that
            // is missing or unparsable becomes DateTime.MinValue, and TicketPaymentUid becomes 0,
            // so a missing value can't be told apart from a failed parse. Both parse under the
            // current culture.
            return new PayDeviceResult
            {
                RetCode = Text(row, "retCode"),
                BankNO = Text(row, "bankNO"),
                BankCard = Text(row, "bankCard"),
                CertificateNumber = Text(row, "certificateNumber"),
                Amount = Text(row, "amount"),
                Message = Text(row, "message"),
                MerchantNumber = Text(row, "merchantNumber"),
                TerminalNumber = Text(row, "terminalNumber"),
                BatchNumber = Text(row, "batchNumber"),
                TradingDate = Text(row, "tradingDate"),
                TradingTime = Text(row, "tradingTime"),
                TradingRefNumber = Text(row, "tradingRefNumber"),
                AuthorizationNumber = Text(row, "authorizationNumber"),
                SettlementDate = Text(row, "settlementDate"),
                Lrc = Text(row, "lrc"),
                CreateDate = DateTime.TryParse(Text(row, "createDate"), out DateTime createDate) ? createDate : DateTime.MinValue,
                OrderUId = Text(row, "orderUId"),
                TicketPaymentUid = long.TryParse(Text(row, "TicketPaymentUid"), out long ticketPaymentUid) ? ticketPaymentUid : 0,
                MerchantTradeNumber = Text(row, "merchantTradeNumber"),
                InvoiceNumber = Text(row, "invoiceNumber"),
                Currency = Text(row, "currency"),
                PaymentMode = Text(row, "paymentMode"),
                TransTicketNo = Text(row, "transTicketNo")
            };
        }

        private static string Text(DataRow row, string column)
        {
            // A missing column and a DBNull value both give null, so absent data never throws.
            if (!row.Table.Columns.Contains(column) || row.IsNull(column))
                return null;
            // Convert.ToString formats non-string column values, such as a decimal amount, with
            // the current culture.
            return Convert.ToString(row[column]);
        }
    }
}
