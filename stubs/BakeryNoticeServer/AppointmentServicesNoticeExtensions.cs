// Stand-in for the store server's cloud-speaker and cake-decorating KDS notice calls (no part holds their paths): both answer that the service is not available.
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PosTouch
{
    /// <summary>
    /// The store server calls the bakery pre-order notices make (PreOrderVoiceBroadcastHelper): the
    /// cloud speaker's text and the new cake-decorating KDS notice. No part holds their server paths
    /// (IAppointmentServices has no such calls), so both answer that the service is not available;
    /// the helper logs that and goes on.
    /// </summary>
    internal static class AppointmentServicesNoticeExtensions
    {
        internal static bool SpeakerPlayText(this IAppointmentServices services, string text, out string message)
        {
            message = "云喇叭播报服务不可用".Localize();
            return false;
        }

        internal static bool PushBakingKdsNotice(this IAppointmentServices services, BakingKdsNoticeRequestModel requestModel, out string message)
        {
            message = "裱花KDS通知服务不可用".Localize();
            return false;
        }
    }
}
