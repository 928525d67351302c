/*
 * Serializable result of a bank card transaction. Every value except CreateDate is held as a
 * string, and no property parses, validates or converts anything. Most properties simply read and
 * write a private backing field; Currency, PaymentMode and TransTicketNo are auto-properties.
 * Three fields start as empty strings while the other strings start as null, so readers must
 * handle both cases.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Serializable applies to the fields, so the backing fields and the auto-property fields are
    /// what get serialized.
    /// </summary>
    [Serializable]
    public class UnionPayResult
    {
        #region RetCode
        /// <summary>
        /// Kept as text, so the code is compared as a string and "00" and "0" are not equal.
        /// </summary>
        private string retCode;
        /// <summary>
        /// 交易状态码,00表示扣款成功,其他请参看响应码定义
        /// </summary>
        public string RetCode
        {
            get { return retCode; }
            set { retCode = value; }
        }
        #endregion

        #region BankNO
        private string bankNO;
        /// <summary>
        /// 发卡行号
        /// </summary>
        public string BankNO
        {
            get { return bankNO; }
            set { bankNO = value; }
        }
        #endregion

        #region BankCard
        private string bankCard;
        /// <summary>
        /// 银行卡号
        /// </summary>
        public string BankCard
        {
            get { return bankCard; }
            set { bankCard = value; }
        }
        #endregion

        #region CertificateNumber
        private string certificateNumber;
        /// <summary>
        /// 身份证号
        /// </summary>
        public string CertificateNumber
        {
            get { return certificateNumber; }
            set { certificateNumber = value; }
        }
        #endregion

        #region Amount
        /// <summary>
        /// Not parsed here; a value such as "1250" only becomes 12.50 when a caller divides it by
        /// 100.
        /// </summary>
        private string amount;
        /// <summary>
        /// 金额,以分为单位
        /// </summary>
        public string Amount
        {
            get { return amount; }
            set { amount = value; }
        }
        #endregion

        #region Message
        private string message;
        /// <summary>
        /// 响应信息
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        #endregion
      
        #region MerchantNumber
        private string merchantNumber;
        /// <summary>
        /// 商户号
        /// </summary>
        public string  MerchantNumber
        {
            get { return merchantNumber; }
            set { merchantNumber = value; }
        }
        #endregion

        #region TerminalNumber
        private string terminalNumber;
        /// <summary>
        /// 终端号
        /// </summary>
        public string TerminalNumber
        {
            get { return terminalNumber; }
            set { terminalNumber = value; }
        }
        #endregion

        #region BatchNumber
        private string batchNumber;
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNumber
        {
            get { return batchNumber; }
            set { batchNumber = value; }
        }
        #endregion

        #region TradingDate
        /// <summary>
        /// Date and time arrive in two separate strings; any combining or parsing is left to
        /// callers.
        /// </summary>
        private string tradingDate;
        /// <summary>
        /// 交易日期
        /// </summary>
        public string TradingDate
        {
            get { return tradingDate; }
            set { tradingDate = value; }
        }
        #endregion

        #region TradingTime
        private string tradingTime;
        /// <summary>
        /// 交易时间
        /// </summary>
        public string TradingTime
        {
            get { return tradingTime; }
            set { tradingTime = value; }
        }
        #endregion

        #region TradingRefNumber
        private string tradingRefNumber;
        /// <summary>
        /// 交易参考号
        /// </summary>
        public string TradingRefNumber
        {
            get { return tradingRefNumber; }
            set { tradingRefNumber = value; }
        }
        #endregion

        #region AuthorizationNumber
        private string authorizationNumber;
        /// <summary>
        /// 授权码
        /// </summary>
        public string AuthorizationNumber
        {
            get { return authorizationNumber; }
            set { authorizationNumber = value; }
        }
        #endregion

        #region SettlementDate
        private string settlementDate;
        /// <summary>
        /// 清算日期
        /// </summary>
        public string SettlementDate
        {
            get { return settlementDate; }
            set { settlementDate = value; }
        }
        #endregion

        #region Remark

        /// <summary>
        /// 备注
        /// </summary>
        public string InvoiceNumber
        {
            // Reads and writes invoiceNumber, which starts as an empty string rather than null.
            get { return invoiceNumber; }
            set { invoiceNumber = value; }
        }

        /// <summary>
        /// 商户交易订单号
        /// </summary>
        public string MerchantTradeNumber
        {
            // Backed by merchantTradeNumber, which starts as an empty string.
            get { return merchantTradeNumber; }
            set { merchantTradeNumber = value; }
        }

        /// <summary>
        /// POS单据号
        /// </summary>
        public string TicketPaymentUid
        {
            // Held as a string even though it holds a uid; any conversion to a number is left to
            // callers.
            get { return ticketPaymentUid; }
            set { ticketPaymentUid = value; }
        }

        #endregion

        #region Lrc
        /// <summary>
        /// Stored and returned unchanged; nothing here computes or checks it.
        /// </summary>
        private string lrc;
        /// <summary>
        /// LRC
        /// </summary>
        public string Lrc
        {
            get { return lrc; }
            set { lrc = value; }
        }
        #endregion

        #region CreateDate

        /// <summary>
        /// A value type, so it is never null and holds DateTime.MinValue until it is set.
        /// </summary>
        private System.DateTime createDate;
        /// <summary>
        /// 生成日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
        #endregion

        #region OrderUId

        /// <summary>
        /// Held as a string, unlike the numeric order uids on the context types.
        /// </summary>
        private string orderUId;
        public string OrderUId
        {
            get { return orderUId; }
            set { orderUId = value; }
        }

        /// <summary>
        /// These three fields start as empty strings, so their properties return "" before
        /// assignment, while the other string properties return null. Declaring them after their
        /// properties makes no difference in C#.
        /// </summary>
        private string invoiceNumber = string.Empty;
        private string merchantTradeNumber = string.Empty;
        private string ticketPaymentUid = string.Empty;

        #endregion

        /// <summary>
        /// This and the next two are auto-properties that stay null until set.
        /// </summary>
        public string Currency { get; set; }

        public string PaymentMode { get; set; }

        public string TransTicketNo { get; set; }
    }
}
