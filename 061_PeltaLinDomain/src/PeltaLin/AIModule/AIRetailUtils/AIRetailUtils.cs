/*
 * Converts between .NET strings and the byte buffers that the native recognition functions use.
 * Lists of strings travel as one buffer of equal-width slots of m bytes each. EncodeStrs packs the
 * slots, and ParseStrs slices them back and decodes each through ReadString. Only the encoding
 * names "utf8" and "default" are accepted, case-insensitively.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace PeltaLin.AIModule.AIRetailUtils
{
    public class AIRetailUtils
    {
        public static byte[] PrepareBuffer(Int32 length)
        {
            // Pre-filled with spaces, so the unused tail left after the native code writes a
            // shorter string is removed by Trim in ReadString.
            byte[] buffer = Enumerable.Repeat((byte)0x20, length).ToArray();
            return buffer;
        }

        public static string ReadString(byte[] buffer, string ec)
        {
            string txt;

            if (ec.Equals("utf8", StringComparison.OrdinalIgnoreCase))
            {
                txt = Encoding.UTF8.GetString(buffer).Trim();
            }
            else if (ec.Equals("default", StringComparison.OrdinalIgnoreCase))
            {
                txt = Encoding.Default.GetString(buffer).Trim();
            }
            else
            {
                var msg = string.Format("给定的字符串编码错误:{0}", ec);
                // Any other encoding name throws, so a typo fails at once instead of decoding
                // garbage.
                throw new IndexOutOfRangeException(msg);
            }
            // NUL is not whitespace to Trim, so trailing NULs are stripped separately; e.g.
            // "ab\0\0" becomes "ab".
            txt = txt.TrimEnd(( char)0);

            return txt;
        }

        public static List<string> ParseStrings(string txt, string separator)
        {
            List<string> ls;

            // An empty string gives an empty list rather than Split's single empty element; a null
            // txt throws here.
            if (txt.Equals(""))
            {
                ls = new List<string>();
                return ls;
            }

            string[] items = txt.Split(new[] { separator }, StringSplitOptions.None);
            ls = new List<string>(items);

            return ls;
        }


        public static List<string> ParseStrs(byte[] buffer, Int32 n, Int32 m, string ec)
        {
            List<string> items = new List<string>();
            for(int i = 0; i < n; i ++)
            {
                // Slot i spans bytes i*m up to i*m+m; e.g. with n=3 and m=4, slot 2 is bytes
                // 8..11. A buffer that is too short yields a shorter or empty slice.
                byte[] temp = buffer.Skip(i * m).Take(m).ToArray();
                string str = ReadString(temp, ec);
                items.Add(str);
            }
            return items;
        }


        public static byte[] EncodeStrs(List<string> words, ref Int32 m, string ec)
        {
            // Picks the word with the most characters; on equal length the later word wins.
            var longest = words.Aggregate("", (max, cur) => max.Length > cur.Length ? max : cur);
            // Slot width is three bytes per character of the longest word; e.g. "abcd" gives m=12.
            // The caller receives m through the ref parameter for the native call.
            m = longest.Length * 3; // 一个字符至多占3个字节

            // New arrays are zero-filled, so every slot's unused tail is NUL, which ReadString
            // strips.
            byte[] buffer = new byte[words.Count * m];
            for (int i = 0; i < words.Count; i++)
            {
                byte[] bytes;
                if (ec.Equals("utf8", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = Encoding.UTF8.GetBytes(words[i]);
                }

                else if (ec.Equals("default", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = Encoding.Default.GetBytes(words[i]);
                }
                else
                {
                    var msg = string.Format("给定的字符串编码错误:{0}", ec);
                    throw new IndexOutOfRangeException(msg);
                }

                // Each word starts at its slot offset i*m and copies its actual byte length.
                Buffer.BlockCopy(bytes, 0, buffer, i * m, bytes.Length);
            }

            return buffer;
        }

        public static void PrepareBatchRegisterInput(
            List<string> identity_ids     // 输入数据，IDs
            , List<string> category_ids   // 输入数据，categories
            , ref Int32 m_id, ref Int32 m_cat // 用于存放identity, category长度的数据，需要引用
            , ref byte[] identity_id_buffer
            , ref byte[] category_id_buffer
            , string ec
            )
        {
        }
    }
}
