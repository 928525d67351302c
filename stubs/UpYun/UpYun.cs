// Stand-in for the UpYun cloud storage SDK (the client of the UpYun file storage service, which
// cannot be had here): the members UpyunUtils calls. No file is stored: every write and delete
// fails and no file exists, so UpyunUtils keeps the original URLs.
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.SelfHelpModeUtils
{
    public class UpYun
    {
        public void setContentMD5(string md5)
        {
        }

        public bool writeFile(string path, byte[] data, bool autoMkdir)
        {
            return false;
        }

        public bool writeFileWithAuthorization(string path, byte[] data, bool autoMkdir, string authorization, string date)
        {
            return false;
        }

        public bool IsFileExist(string path)
        {
            return false;
        }

        public bool deleteFile(string path)
        {
            return false;
        }

        /// <summary>
        /// The MD5 of the bytes as lower-case hex, as the storage service checks uploads.
        /// </summary>
        public static string md5_byte(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(data ?? new byte[0]);
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    text.Append(b.ToString("x2"));
                }
                return text.ToString();
            }
        }
    }
}
