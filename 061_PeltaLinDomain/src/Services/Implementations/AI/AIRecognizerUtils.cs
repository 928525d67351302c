/*
 * Converts between strings and byte buffers in two layouts: fixed-width slots, where string i
 * occupies bytes i*m to i*m+m-1, and a single NUL-separated run. The encoding name must be "utf8"
 * or "default" (case-insensitive); any other name throws IndexOutOfRangeException. EncodeStrs
 * fills slots padded with zero bytes, and ReadString strips trailing NULs. As a result, the slot
 * reader ParseStrs(buffer, n, m, ec) recovers what EncodeStrs wrote, minus surrounding whitespace,
 * when given the same m.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations.AI
{
    public class AIRecognizerUtils
    {
        /// <summary>
        /// Returns a buffer of the given length filled with space bytes rather than zeros.
        /// ReadString's Trim removes that padding, so a partly filled "ab   " reads back as "ab".
        /// </summary>
        public static byte[] PrepareBuffer(int length)
        {
            return (Enumerable.Repeat((byte)' ', length).ToArray());
        }

        public static string ReadString(byte[] buffer, string ec)
        {
            string result;
            if (ec.Equals("utf8", StringComparison.OrdinalIgnoreCase))
                result = Encoding.UTF8.GetString(buffer).Trim();
            else if (ec.Equals("default", StringComparison.OrdinalIgnoreCase))
                result = Encoding.Default.GetString(buffer).Trim();
            else
            {
                string msg = string.Format("给定的字符串编码错误:{0}", ec);
                throw new IndexOutOfRangeException(msg);
            }
            // Trim runs before this step, and a NUL is not whitespace. So for "ab \0\0" the Trim
            // leaves the text unchanged, and this step yields "ab " with its space kept.
            result = result.TrimEnd(new char[] { '\0' });
            return result;
        }

        /// <summary>
        /// txt must not be null. Empty pieces are kept: "a,,b" split on "," gives a, an empty
        /// string and b. An empty txt gives an empty list rather than one empty entry.
        /// </summary>
        public static List<string> ParseStrings(string txt, string separator)
        {
            List<string> res;
            if (txt.Equals(""))
            {
                res = new List<string>();
                return res;
            }
            string[] arr = txt.Split(new string[] { separator }, StringSplitOptions.None);
            res = new List<string>(arr);
            return res;
        }

        public static List<string> ParseStrs(byte[] buffer, int n, int m, string ec)
        {
            var res = new List<string>();
            for (int i = 0; i < n; ++i)
            {
                // For n = 2 and m = 4, slot 1 is bytes 4 to 7. Take returns fewer bytes if the
                // buffer ends early, and a slot wholly past the end adds an empty string.
                byte[] item = buffer.Skip(i * m).Take(m).ToArray();
                string text = ReadString(item, ec);
                res.Add(text);
            }
            return res;
        }

        /// <summary>
        /// 读取特定编码的字符列表
        /// </summary>
        public static List<string> ParseStrs(byte[] buffer, string ec)
        {
            string str = ReadString(buffer, ec);
            // Empty pieces from consecutive NULs are dropped, so "a\0\0b" gives a and b.
            string[] arr = str.Split('\0');
            var res = new List<string>();
            for (int i = 0; i < arr.Length; ++i)
                if (arr[i] != "")
                    res.Add(arr[i]);
            return res;
        }

        /// <summary>
        /// 编码字符列表为指定编码
        /// </summary>
        /// <param name="m">字符串长度</param>
        public static byte[] EncodeStrs(List<string> words, ref int m, string ec)
        {
            //计算m的值
            string max_s = words.Aggregate("", (max, cur) => max.Length > cur.Length ? max : cur);
            // Three bytes per char covers UTF-8, where a BMP char takes at most 3 bytes and a
            // surrogate pair takes 4 bytes for its two chars. For ["ab", "xyz"], m = 9 and the
            // buffer is 18 bytes, with "xyz" starting at byte 9 and the rest of each slot left at
            // 0. An empty list gives m = 0 and an empty buffer.
            m = max_s.Length * 3;

            var buffer = new byte[words.Count * m];
            for (int i = 0; i < words.Count; ++i)
            {
                byte[] item;
                if (ec.Equals("utf8", StringComparison.OrdinalIgnoreCase))
                    item = Encoding.UTF8.GetBytes(words[i]);
                else if (ec.Equals("default", StringComparison.OrdinalIgnoreCase))
                    item = Encoding.Default.GetBytes(words[i]);
                else
                {
                    string msg = string.Format("给定的字符串编码错误:{0}", ec);
                    throw new IndexOutOfRangeException(msg);
                }
                Buffer.BlockCopy(item, 0, buffer, i * m, item.Length);
            }
            return buffer;
        }

        public static void PrepareBatchRegisterInput(List<string> identity_ids, List<string> category_ids, ref int m_id, ref int m_cat, ref byte[] identity_id_buffer, ref byte[] category_id_buffer, string ec)
        { 
        }
    }
}
