/*
 * Lets a device resume a self-service order only when an undeleted history exists and its UpdateBy
 * equals the requesting device id exactly.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.HostExtension
{
    internal static class SelfServiceOrderRecoveryPolicy
    {
        internal static bool CanResume(SelfServiceOrderHistory history, string requestDeviceId)
        {
            // The ordinal comparison is case-sensitive, so "Dev1" and "dev1" do not match, and
            // blank ids never match.
            return history != null
                && !history.Del
                && !string.IsNullOrWhiteSpace(history.UpdateBy)
                && !string.IsNullOrWhiteSpace(requestDeviceId)
                && string.Equals(history.UpdateBy, requestDeviceId, StringComparison.Ordinal);
        }
    }
}
