using System;

namespace PeltaLin.Infrastructure.Helpers
{
    public static class HideInfoHelper
    {
        /// <summary>
        /// Masks the middle of info with one '*' per hidden character, keeping left leading and
        /// right trailing characters ("13812345678", 3, 4 gives "138****5678"). When info is too
        /// short to hide anything, "****" is joined to its first left characters (basedOnLeft) or
        /// its last right ones, at least one. Null or empty gives "".
        /// </summary>
        public static string HideSensitiveInfo(string info, int left, int right, bool basedOnLeft = true)
        {
            if (string.IsNullOrEmpty(info))
            {
                return string.Empty;
            }
            int hidden = info.Length - left - right;
            if (hidden > 0)
            {
                return info.Substring(0, left) + new string('*', hidden) + info.Substring(info.Length - right);
            }
            if (basedOnLeft)
            {
                int keep = left > 0 && info.Length > left ? left : 1;
                return info.Substring(0, keep) + "****";
            }
            int tail = right > 0 && info.Length > right ? right : 1;
            return "****" + info.Substring(info.Length - tail);
        }

        /// <summary>
        /// Keeps the first and the last length/sublen characters and puts "****" between them
        /// ("6225880012345678" gives "62258****45678"); text too short for that keeps only its
        /// first (basedOnLeft) or last character beside "****".
        /// </summary>
        public static string HideSensitiveInfo(string info, int sublen = 3, bool basedOnLeft = true)
        {
            if (string.IsNullOrEmpty(info))
            {
                return string.Empty;
            }
            int keep = info.Length / (sublen > 1 ? sublen : 3);
            if (keep > 0 && info.Length > keep * 2)
            {
                return info.Substring(0, keep) + "****" + info.Substring(info.Length - keep);
            }
            return basedOnLeft ? info.Substring(0, 1) + "****" : "****" + info.Substring(info.Length - 1);
        }
    }
}
