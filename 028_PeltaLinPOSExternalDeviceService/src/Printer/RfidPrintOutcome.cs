/*
 * Describes the outcome of printing one RFID label and turns it into an operator message.
 * RfidPrintResult carries the state, what happened to the physical label, the failing stage and
 * the EPC details. RfidPrintFailureMessageFormatter reads ErrorMessage and LabelDisposition to
 * build a fixed two-step instruction, so the advice on whether to void a label follows the
 * disposition recorded in the result.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Success is the zero value, so a new RfidPrintResult whose State is never assigned counts as
    /// a success.
    /// </summary>
    public enum RfidPrintResultState
    {
        Success = 0,
        DefiniteFailure = 1,
        Ambiguous = 2
    }

    public enum RfidLabelDisposition
    {
        Unknown = 0,
        NotOutput = 1,
        InvalidLabelOutput = 2,
        NormalLabelOutput = 3
    }

    public enum RfidPrintFailureStage
    {
        None = 0,
        Prepare,
        RfidWrite,
        PrintCall,
        PrinterResponse,
        EpcEmpty,
        EpcFormat,
        EpcLock,
        EpcMismatch,
        EpcDuplicate,
        EpcAlreadyBound,
        PrinterStatus,
        Binding
    }

    /// <summary>
    /// RFID打印失败提示文本只由设备层业务结果生成，页面不再猜测EPC相关的标签处理方式。
    /// </summary>
    public static class RfidPrintFailureMessageFormatter
    {
        /// <summary>
        /// Builds "打印机异常，&lt;reason&gt;，请处理后再点击继续打印：" followed by two numbered lines: the
        /// disposition-specific label instruction, then a fixed check of paper, ribbon, print head
        /// and tag. Trailing full stops, exclamation marks and semicolons of either width are cut
        /// from the reason so it joins the fixed text. If stripping leaves the reason blank, it is
        /// left out along with its comma.
        /// </summary>
        public static string Format(RfidPrintResult result, string fallbackMessage = null)
        {
            string reason = GetReason(result, fallbackMessage);
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("打印机异常");
            if (!string.IsNullOrWhiteSpace(reason))
            {
                builder.Append("，");
                builder.Append(reason.Trim().TrimEnd('。', '！', '!', '；', ';'));
            }
            builder.Append("，请处理后再点击继续打印");
            builder.AppendLine("：");
            builder.Append("1、");
            builder.Append(GetLabelHandlingInstruction(result));
            builder.AppendLine();
            builder.Append("2、检查纸张、碳带、打印头及RFID标签状态后继续打印。");
            return builder.ToString();
        }

        /// <summary>
        /// Takes ErrorMessage, else fallbackMessage, else a default text. It then removes the
        /// formatter's own prefix and everything from its fixed suffix onward, so formatting an
        /// already formatted message does not stack. Example: "打印机异常，EPC为空，请处理后再点击继续打印：…" becomes
        /// "EPC为空".
        /// </summary>
        private static string GetReason(RfidPrintResult result, string fallbackMessage)
        {
            string reason = result == null ? string.Empty : result.ErrorMessage;
            if (string.IsNullOrWhiteSpace(reason))
            {
                reason = fallbackMessage;
            }
            if (string.IsNullOrWhiteSpace(reason))
            {
                reason = "RFID标签打印失败";
            }

            // 兼容外层已经加过统一前缀的旧设备异常，避免提示文本出现重复堆叠。
            if (reason.StartsWith("打印机异常，", StringComparison.Ordinal))
            {
                reason = reason.Substring("打印机异常，".Length);
            }

            int fixedSuffixIndex = reason.IndexOf("，请处理后再点击继续打印", StringComparison.Ordinal);
            if (fixedSuffixIndex >= 0)
            {
                reason = reason.Substring(0, fixedSuffixIndex);
            }
            return reason;
        }

        /// <summary>
        /// A null result or an Unknown disposition gets the conditional instruction, which asks to
        /// void a label only if one was printed.
        /// </summary>
        private static string GetLabelHandlingInstruction(RfidPrintResult result)
        {
            if (result != null && result.LabelDisposition == RfidLabelDisposition.NotOutput)
            {
                return "当前异常发生在出标前，无需作废标签；";
            }
            if (result != null && result.LabelDisposition == RfidLabelDisposition.InvalidLabelOutput)
            {
                return "请撕掉并作废最后一张异常标签；";
            }
            if (result != null && result.LabelDisposition == RfidLabelDisposition.NormalLabelOutput)
            {
                return "最后一张标签未通过完整校验，请勿使用并作废；";
            }
            return "如打印机已打印出标签，请撕掉并作废最后一张异常标签；";
        }
    }

    public sealed class RfidPrintResult
    {
        public RfidPrintResultState State { get; set; }
        public RfidLabelDisposition LabelDisposition { get; set; }
        public RfidPrintFailureStage FailureStage { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ExpectedEpc { get; set; }
        public string ActualEpc { get; set; }
        public string PrinterStatus { get; set; }
        public long ProductUid { get; set; }
        public bool NeedDiscardLabel { get; set; }

        /// <summary>
        /// A successful result leaves FailureStage at None and NeedDiscardLabel false.
        /// </summary>
        public static RfidPrintResult Successful(string actualEpc)
        {
            return new RfidPrintResult
            {
                State = RfidPrintResultState.Success,
                LabelDisposition = RfidLabelDisposition.NormalLabelOutput,
                ActualEpc = actualEpc
            };
        }

        /// <summary>
        /// NeedDiscardLabel is true for every disposition except NotOutput, Unknown included. A
        /// failure with an unknown label state therefore still asks for the label to be voided.
        /// </summary>
        public static RfidPrintResult Failed(
            RfidPrintResultState state,
            RfidPrintFailureStage stage,
            string message,
            RfidLabelDisposition disposition)
        {
            if (state == RfidPrintResultState.Success)
            {
                throw new ArgumentException("失败结果不能使用 Success 状态。", "state");
            }

            return new RfidPrintResult
            {
                State = state,
                FailureStage = stage,
                ErrorMessage = message,
                LabelDisposition = disposition,
                NeedDiscardLabel = disposition != RfidLabelDisposition.NotOutput
            };
        }

        /// <summary>
        /// Field-by-field copy; ValidateAndBind works on copies so it does not change the result it
        /// is given.
        /// </summary>
        public RfidPrintResult Copy()
        {
            return new RfidPrintResult
            {
                State = State,
                LabelDisposition = LabelDisposition,
                FailureStage = FailureStage,
                ErrorCode = ErrorCode,
                ErrorMessage = ErrorMessage,
                ExpectedEpc = ExpectedEpc,
                ActualEpc = ActualEpc,
                PrinterStatus = PrinterStatus,
                ProductUid = ProductUid,
                NeedDiscardLabel = NeedDiscardLabel
            };
        }
    }
}
