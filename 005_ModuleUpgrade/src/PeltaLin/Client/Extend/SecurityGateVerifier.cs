/*
 * Exposes the internal guard runtime to outside callers. Ready attestation and status text are
 * passed straight through, and the capability getters return fixed constants.
 */
namespace PeltaLin.Client.Extend
{
    /// <summary>
    /// IL 侧对 Guard 进行最小校验。
    /// </summary>
    public static class SecurityGateVerifier
    {
        // Guard 能力协商版本。
        public const int CapabilityLevel = 4;
        // 关键能力协商标识。
        private const string CapabilityStamp = "SG_ENHANCED_20260318_R2";
        // 能力摘要。
        private const string CapabilitySummary =
            "mode=enhanced;managed_pointer=selective;prepare_fallback=enabled;runtime_event_monitor=enabled";

        /// <summary>
        /// Returns true only when the stored status is Ready, unexpired and correctly signed;
        /// otherwise reason names the failing check.
        /// </summary>
        public static bool IsReadyAttested(out string reason)
        {
            return SecurityGateRuntime.IsReadyAttested(out reason);
        }

        public static string GetStatusText()
        {
            return SecurityGateRuntime.GetStatusText();
        }

        /// <summary>
        /// The capability values are compile-time constants and do not change with the runtime
        /// status.
        /// </summary>
        public static int GetCapabilityLevel()
        {
            return CapabilityLevel;
        }

        public static string GetCapabilityStamp()
        {
            return CapabilityStamp;
        }

        public static string GetCapabilitySummary()
        {
            return CapabilitySummary;
        }
    }
}
