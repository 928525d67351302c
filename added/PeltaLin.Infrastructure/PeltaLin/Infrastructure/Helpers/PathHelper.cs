using System.IO;

namespace PeltaLin.Infrastructure.Helpers
{
    public static class PathHelper
    {
        /// <summary>
        /// Joins the parts with one separator between each: '/' when the first part is a URL
        /// ("https://host/" + "/a.jpg" gives "https://host/a.jpg"), else the file system's. A
        /// later part's leading slashes do not make it rooted; null or empty parts are skipped.
        /// </summary>
        public static string Combine(params string[] paths)
        {
            string result = string.Empty;
            bool isUrl = paths.Length > 0 && paths[0] != null && paths[0].Contains("://");
            foreach (string part in paths)
            {
                if (string.IsNullOrEmpty(part))
                {
                    continue;
                }
                if (result.Length == 0)
                {
                    result = part;
                }
                else if (isUrl)
                {
                    result = result.TrimEnd('/') + "/" + part.TrimStart('/', '\\').Replace('\\', '/');
                }
                else
                {
                    result = Path.Combine(result, part.TrimStart('/', '\\'));
                }
            }
            return result;
        }
    }
}
