using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// Label spec types the print helper tells the sheet templates by (template specType; held in
    /// no part): the 2x4 RFID label sheet and the 2x4 price-tag sheet, after the custom sizes
    /// 10000 and 10001 the label screens read.
    /// </summary>
    internal enum LabelSpecType : short
    {
        RFID2x4 = 10002,
        PriceTag2x4 = 10003,
    }

    /// <summary>
    /// State of a UHF RFID card in a binding (held in no part): a card bound by printing starts
    /// in its initial state.
    /// </summary>
    internal enum RFIDCardStatus
    {
        初始状态 = 0,
    }

    /// <summary>
    /// What an RFID binding came from (held in no part): one printed for a production plan item.
    /// </summary>
    internal enum RFIDBindType
    {
        生产计划 = 1,
    }

    internal static class PrintExecutorExtensions
    {
        /// <summary>
        /// Whether a paused label queue can go on: the executor still has to be running (a
        /// cancelled or finished executor cannot take up its tasks again).
        /// </summary>
        internal static bool CanContinue(this PrintExecutor executor, out string reason)
        {
            reason = null;
            return executor != null && executor.IsActive;
        }
    }
}
