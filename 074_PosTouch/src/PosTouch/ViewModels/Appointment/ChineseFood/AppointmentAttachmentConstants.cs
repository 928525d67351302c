/*
 * Turns an attachment image path into a download URL. Blank input gives null, anything starting
 * with "http" in any case is returned as is, and other paths are joined to FileHost.
 */
using System;

namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    internal static class AppointmentAttachmentConstants
    {
        public const string FileHost = "https://img.peltalin.cn/";

        public static string BuildDownloadUrl(string imageUrl)
        {
            if (string.IsNullOrWhiteSpace(imageUrl))
            {
                return null;
            }

            if (imageUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return imageUrl;
            }

            // Trimming both sides leaves exactly one slash at the join, so "/a/b.jpg" and
            // "a/b.jpg" both become FileHost followed by "a/b.jpg".
            return FileHost.TrimEnd('/') + "/" + imageUrl.TrimStart('/');
        }
    }
}
