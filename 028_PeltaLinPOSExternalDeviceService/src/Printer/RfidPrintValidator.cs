/*
 * Checks a device-reported RFID print result and, when asked, binds its EPC to a product.
 * ValidateAndBind lets only successful device results continue. It normalizes the EPCs, runs the
 * format, lock and expected-value checks, reserves the EPC in an RfidPrintBatchContext shared
 * across one batch, and then calls the binding repository. Any failure becomes a new result with a
 * stage, message and label disposition. A reservation is completed only when every step succeeds
 * and is released when binding fails, so a rejected EPC can be tried again in the same batch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// By default the EPC must be non-empty, even-length, uppercase hex, not all zeros and 2 to
    /// 1024 characters long. Binding is off unless RequireBinding is set.
    /// </summary>
    public sealed class RfidPrintValidationOptions
    {
        public RfidPrintValidationOptions()
        {
            RequireEpc = true;
            RequireHexEpc = true;
            RequireEvenEpcLength = true;
            RejectAllZeroEpc = true;
            MinimumEpcLength = 2;
            MaximumEpcLength = 1024;
            BindingStatus = 1;
            UploadBinding = true;
        }

        public bool RequireEpc { get; set; }
        public bool RequireHexEpc { get; set; }
        public bool RequireEvenEpcLength { get; set; }
        public bool RejectAllZeroEpc { get; set; }
        public int MinimumEpcLength { get; set; }
        public int MaximumEpcLength { get; set; }
        public string ExpectedEpc { get; set; }
        /// <summary>
        /// Receives the normalized EPC; returning false fails the print at the EpcLock stage.
        /// </summary>
        public Func<string, bool> TagLockValidator { get; set; }
        public bool RequireBinding { get; set; }
        public long ProductUid { get; set; }
        public int BindingStatus { get; set; }
        public bool UploadBinding { get; set; }
    }

    /// <summary>
    /// Tracks EPCs across one batch: pending EPCs are reserved by a validation still in progress,
    /// and successful ones are finished. Comparisons ignore case and every change is made under
    /// syncRoot, so two concurrent validations of the same EPC cannot both reserve it.
    /// </summary>
    public sealed class RfidPrintBatchContext
    {
        private readonly object syncRoot = new object();
        private readonly HashSet<string> successfulEpcs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> pendingEpcs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string lastSuccessfulEpc;

        /// <summary>
        /// Returns false for an empty EPC or one already pending or successful in this batch; the
        /// validator reports that as a duplicate.
        /// </summary>
        public bool TryReserve(string epc)
        {
            if (string.IsNullOrEmpty(epc))
            {
                return false;
            }
            lock (syncRoot)
            {
                if (string.Equals(lastSuccessfulEpc, epc, StringComparison.OrdinalIgnoreCase) ||
                    successfulEpcs.Contains(epc) ||
                    pendingEpcs.Contains(epc))
                {
                    return false;
                }
                pendingEpcs.Add(epc);
                return true;
            }
        }

        public void Complete(string epc)
        {
            if (string.IsNullOrEmpty(epc))
            {
                return;
            }
            lock (syncRoot)
            {
                pendingEpcs.Remove(epc);
                successfulEpcs.Add(epc);
                lastSuccessfulEpc = epc;
            }
        }

        /// <summary>
        /// Drops only the pending reservation, leaving the EPC free to be reserved again;
        /// successful EPCs stay blocked.
        /// </summary>
        public void Release(string epc)
        {
            if (string.IsNullOrEmpty(epc))
            {
                return;
            }
            lock (syncRoot)
            {
                pendingEpcs.Remove(epc);
            }
        }
    }

    public sealed class RfidPrintValidator
    {
        public RfidPrintResult ValidateAndBind(
            RfidPrintResult deviceResult,
            RfidPrintValidationOptions options,
            RfidPrintBatchContext batchContext,
            IUhfRFIDBindingRepository bindingRepository)
        {
            if (deviceResult == null)
            {
                return RfidPrintResult.Failed(
                    RfidPrintResultState.Ambiguous,
                    RfidPrintFailureStage.PrinterResponse,
                    "RFID打印结果为空，无法确认标签状态。",
                    RfidLabelDisposition.Unknown);
            }

            // Working on a copy keeps deviceResult unchanged. A non-success device result is
            // returned as reported, with no further checks.
            RfidPrintResult result = deviceResult.Copy();
            if (result.State != RfidPrintResultState.Success)
            {
                return result;
            }
            if (options == null)
            {
                // This failure is built from scratch, so the device's EPC and other details are
                // not carried into it.
                return RfidPrintResult.Failed(
                    RfidPrintResultState.Ambiguous,
                    RfidPrintFailureStage.Prepare,
                    "RFID校验参数为空，无法确认标签状态。",
                    RfidLabelDisposition.Unknown);
            }

            string actualEpc = NormalizeEpc(result.ActualEpc);
            // An ExpectedEpc in the options overrides the one the device reported. Both are
            // normalized, so the later comparison is on uppercase hex with no whitespace.
            string expectedEpc = NormalizeEpc(string.IsNullOrEmpty(options.ExpectedEpc) ? result.ExpectedEpc : options.ExpectedEpc);
            result.ActualEpc = actualEpc;
            result.ExpectedEpc = expectedEpc;
            result.ProductUid = options.ProductUid;

            // The order of checks decides which stage is reported: empty EPC first, then format,
            // lock and expected value. All of these run before the batch reservation, so a
            // rejected EPC never occupies the batch.
            if (options.RequireEpc && string.IsNullOrEmpty(actualEpc))
            {
                return Fail(result, RfidPrintResultState.Ambiguous, RfidPrintFailureStage.EpcEmpty,
                    "RFID标签EPC为空，无法确认本张标签。", RfidLabelDisposition.Unknown);
            }

            if (!string.IsNullOrEmpty(actualEpc))
            {
                string formatError;
                if (!TryValidateFormat(actualEpc, options, out formatError))
                {
                    // Format, lock and mismatch failures are reported as DefiniteFailure with
                    // InvalidLabelOutput, so the operator is told to void the last label.
                    return Fail(result, RfidPrintResultState.DefiniteFailure, RfidPrintFailureStage.EpcFormat,
                        formatError, RfidLabelDisposition.InvalidLabelOutput);
                }
                if (options.TagLockValidator != null && !options.TagLockValidator(actualEpc))
                {
                    return Fail(result, RfidPrintResultState.DefiniteFailure, RfidPrintFailureStage.EpcLock,
                        "RFID标签锁标校验失败。", RfidLabelDisposition.InvalidLabelOutput);
                }
                if (!string.IsNullOrEmpty(expectedEpc) && !string.Equals(actualEpc, expectedEpc, StringComparison.OrdinalIgnoreCase))
                {
                    return Fail(result, RfidPrintResultState.DefiniteFailure, RfidPrintFailureStage.EpcMismatch,
                        "RFID标签EPC与预期值不一致。", RfidLabelDisposition.InvalidLabelOutput);
                }
            }

            // Only reachable with RequireEpc turned off, since otherwise an empty EPC already
            // failed above.
            if (options.RequireBinding && string.IsNullOrEmpty(actualEpc))
            {
                return Fail(result, RfidPrintResultState.Ambiguous, RfidPrintFailureStage.EpcEmpty,
                    "RFID绑定要求有效EPC，但当前EPC为空。", RfidLabelDisposition.Unknown);
            }

            bool reservedInBatch = false;
            // An empty EPC or a missing batch context skips the reservation, so no duplicate check
            // is made for that label.
            if (!string.IsNullOrEmpty(actualEpc) && batchContext != null)
            {
                if (!batchContext.TryReserve(actualEpc))
                {
                    return Fail(result, RfidPrintResultState.Ambiguous, RfidPrintFailureStage.EpcDuplicate,
                        "RFID标签EPC与上一张或本批次标签重复，可能发生串读。", RfidLabelDisposition.Unknown);
                }
                reservedInBatch = true;
            }

            if (options.RequireBinding)
            {
                UhfRFIDProductBinding conflictBinding;
                string conflictMessage;
                // Binding failures keep NormalLabelOutput, because the label passed every EPC
                // check but is not bound. The batch reservation is released first, so a retry of
                // the same EPC is not mistaken for a duplicate.
                if (options.ProductUid <= 0 || bindingRepository == null)
                {
                    return FailAndRelease(result, batchContext, actualEpc, reservedInBatch,
                        RfidPrintResultState.Ambiguous, RfidPrintFailureStage.Binding,
                        "RFID绑定参数或仓储无效。", RfidLabelDisposition.NormalLabelOutput);
                }
                // If the repository returns a conflicting binding, this is a definite
                // EpcAlreadyBound failure. Without one the cause is unknown and the result is
                // Ambiguous at the Binding stage. The repository's own message is used when it
                // gives one.
                if (!bindingRepository.TryReserveAndBindEpc(actualEpc, options.ProductUid, options.BindingStatus, options.UploadBinding, out conflictBinding, out conflictMessage))
                {
                    return FailAndRelease(result, batchContext, actualEpc, reservedInBatch,
                        conflictBinding == null ? RfidPrintResultState.Ambiguous : RfidPrintResultState.DefiniteFailure,
                        conflictBinding == null ? RfidPrintFailureStage.Binding : RfidPrintFailureStage.EpcAlreadyBound,
                        string.IsNullOrWhiteSpace(conflictMessage) ? "RFID标签绑定失败。" : conflictMessage,
                        RfidLabelDisposition.NormalLabelOutput);
                }
            }

            // Completing moves the EPC from pending to successful, so a later label in the batch
            // that reports the same EPC fails as a duplicate.
            if (reservedInBatch)
            {
                batchContext.Complete(actualEpc);
            }
            return result;
        }

        /// <summary>
        /// Removes NUL characters and whitespace anywhere in the string and upper-cases the rest.
        /// For example, " e2 00 1a " becomes "E2001A". Null or blank input gives an empty string.
        /// </summary>
        public static string NormalizeEpc(string epc)
        {
            if (string.IsNullOrWhiteSpace(epc))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder(epc.Length);
            string trimmed = epc.Trim('\0', '\r', '\n', ' ');
            for (int i = 0; i < trimmed.Length; i++)
            {
                char character = trimmed[i];
                if (character == '\0' || char.IsWhiteSpace(character))
                {
                    continue;
                }
                builder.Append(char.ToUpperInvariant(character));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Relies on the EPC already being normalized, because the hex test accepts only uppercase
        /// A-F and lowercase input would fail. The minimum length is at least 1 whatever the option
        /// says, and a MaximumEpcLength of 0 or less disables the upper limit.
        /// </summary>
        private static bool TryValidateFormat(string epc, RfidPrintValidationOptions options, out string error)
        {
            error = string.Empty;
            if (epc.Length < Math.Max(1, options.MinimumEpcLength))
            {
                error = "RFID标签EPC长度不足。";
                return false;
            }
            if (options.MaximumEpcLength > 0 && epc.Length > options.MaximumEpcLength)
            {
                error = "RFID标签EPC长度超出限制。";
                return false;
            }
            // Each byte takes two hex digits. With the defaults, "000" fails here before the
            // all-zero check, while "0000" reaches that check and fails it.
            if (options.RequireEvenEpcLength && epc.Length % 2 != 0)
            {
                error = "RFID标签EPC长度不是完整字节。";
                return false;
            }
            bool hasNonZero = false;
            for (int i = 0; i < epc.Length; i++)
            {
                char character = epc[i];
                bool hex = (character >= '0' && character <= '9') ||
                           (character >= 'A' && character <= 'F');
                if (options.RequireHexEpc && !hex)
                {
                    error = "RFID标签EPC包含非法字符。";
                    return false;
                }
                if (character != '0')
                {
                    hasNonZero = true;
                }
            }
            if (options.RejectAllZeroEpc && !hasNonZero)
            {
                error = "RFID标签EPC不能全部为0。";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts from a copy of the current result so the normalized EPCs and ProductUid stay on
        /// the failure. NeedDiscardLabel is recomputed from the new disposition, as in
        /// RfidPrintResult.Failed.
        /// </summary>
        private static RfidPrintResult Fail(
            RfidPrintResult source,
            RfidPrintResultState state,
            RfidPrintFailureStage stage,
            string message,
            RfidLabelDisposition disposition)
        {
            RfidPrintResult result = source.Copy();
            result.State = state;
            result.FailureStage = stage;
            result.ErrorMessage = message;
            result.LabelDisposition = disposition;
            result.NeedDiscardLabel = disposition != RfidLabelDisposition.NotOutput;
            return result;
        }

        private static RfidPrintResult FailAndRelease(
            RfidPrintResult source,
            RfidPrintBatchContext batchContext,
            string epc,
            bool reservedInBatch,
            RfidPrintResultState state,
            RfidPrintFailureStage stage,
            string message,
            RfidLabelDisposition disposition)
        {
            if (reservedInBatch && batchContext != null)
            {
                batchContext.Release(epc);
            }
            return Fail(source, state, stage, message, disposition);
        }
    }
}
