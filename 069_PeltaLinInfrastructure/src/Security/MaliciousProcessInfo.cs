/*
 * Records one process flagged for malicious DLLs, with its DLL list, detection time and whether
 * killing it succeeded. SerializeList packs a list into Base64 text that DeserializeList turns
 * back into objects. Each record is seven '|'-separated fields ending in ';', and the DLL names
 * are joined by commas. Both methods swallow errors and return an empty string or an empty list
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PeltaLin.Infrastructure.Security
{
    /// <summary>
    /// 恶意进程信息模型
    /// </summary>
    public class MaliciousProcessInfo
    {
        /// <summary>
        /// 进程名
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// 进程ID
        /// </summary>
        public int ProcessId { get; set; }

        /// <summary>
        /// 可执行文件路径
        /// </summary>
        public string ExePath { get; set; }

        /// <summary>
        /// 目录路径
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// 恶意DLL列表
        /// </summary>
        public List<string> MaliciousDlls { get; set; }

        /// <summary>
        /// 检测时间
        /// </summary>
        public DateTime DetectedTime { get; set; }

        /// <summary>
        /// 是否已杀死
        /// </summary>
        public bool KillSuccess { get; set; }

        /// <summary>
        /// Starts the DLL list empty and stamps the detection time with local time, so new
        /// instances never hold a null list.
        /// </summary>
        public MaliciousProcessInfo()
        {
            MaliciousDlls = new List<string>();
            DetectedTime = DateTime.Now;
        }

        /// <summary>
        /// 序列化为Base64字符串
        /// </summary>
        public static string SerializeList(List<MaliciousProcessInfo> list)
        {
            // A null or empty list becomes an empty string, which DeserializeList maps back to an
            // empty list.
            if (list == null || list.Count == 0)
                return string.Empty;

            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (var info in list)
                {
                    // Field order is name, id, path, directory, kill flag, time, DLLs, and it must
                    // match the indexes DeserializeList reads; null strings are written as empty
                    // fields.
                    sb.Append(info.ProcessName ?? "");
                    sb.Append("|");
                    sb.Append(info.ProcessId);
                    sb.Append("|");
                    sb.Append(info.ExePath ?? "");
                    sb.Append("|");
                    sb.Append(info.Directory ?? "");
                    sb.Append("|");
                    sb.Append(info.KillSuccess ? "1" : "0");
                    sb.Append("|");
                    // Time is kept only to the second in 24-hour form, so fractions of a second
                    // are lost in a round trip.
                    sb.Append(info.DetectedTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    sb.Append("|");
                    // An empty or null DLL list produces an empty seventh field.
                    sb.Append(string.Join(",", info.MaliciousDlls ?? new List<string>()));
                    sb.Append(";");
                }

                byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());
                return Convert.ToBase64String(bytes);
            }
            catch
            {
                // Any exception while building the text yields an empty string rather than a
                // partial result.
                return string.Empty;
            }
        }

        /// <summary>
        /// 从Base64字符串反序列化
        /// </summary>
        public static List<MaliciousProcessInfo> DeserializeList(string base64String)
        {
            List<MaliciousProcessInfo> list = new List<MaliciousProcessInfo>();

            if (string.IsNullOrEmpty(base64String))
                return list;

            try
            {
                // Text that is not valid Base64 throws here, and the catch below then returns the
                // empty list.
                byte[] bytes = Convert.FromBase64String(base64String);
                string data = Encoding.UTF8.GetString(bytes);
                // Removing empty entries drops the empty piece after the final ';', so "a|…;b|…;"
                // gives exactly two records.
                string[] items = data.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string item in items)
                {
                    string[] parts = item.Split('|');
                    // Records with fewer than seven fields are skipped, and any fields past the
                    // seventh are ignored.
                    if (parts.Length >= 7)
                    {
                        int pid = 0;
                        // An unreadable id gives 0.
                        int.TryParse(parts[1], out pid);

                        DateTime time = DateTime.Now;
                        // TryParse overwrites the initial value, so an unreadable time becomes
                        // DateTime.MinValue.
                        DateTime.TryParse(parts[5], out time);

                        var info = new MaliciousProcessInfo
                        {
                            ProcessName = parts[0],
                            ProcessId = pid,
                            ExePath = parts[2],
                            Directory = parts[3],
                            KillSuccess = parts[4] == "1",
                            DetectedTime = time,
                            MaliciousDlls = string.IsNullOrEmpty(parts[6])
                                ? new List<string>()
                                : new List<string>(parts[6].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        };

                        list.Add(info);
                    }
                }
            }
            catch
            {
                // 反序列化失败，返回空列表
            }

            return list;
        }
    }
}
