/*
 * Helpers that move strings across the native boundary as fixed-width byte slots: EncodeStrs packs
 * a list into equal slots for batch calls, and ParseStrs cuts a returned buffer into slots and
 * decodes each through ReadString, reading buffers that PrepareBuffer prefills with spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.AIModule.AIRetailUtils
{
    public class Utils
    {
        public static byte[] PrepareBuffer(int length)
        {
            // Filling with 0x20 rather than zero means slot bytes the native side leaves untouched
            // vanish under Trim.
            return Enumerable.Repeat((byte)0x20, length).ToArray();
        }

        public static string ReadString(byte[] buffer, string ec)
        {
            string txt;
            // Only "utf8" and "default" are accepted, case-insensitively; Encoding.Default depends
            // on the runtime, and any other name throws IndexOutOfRangeException.
            if (ec.Equals("utf8", StringComparison.OrdinalIgnoreCase))
                txt = Encoding.UTF8.GetString(buffer).Trim();
            else if (ec.Equals("default", StringComparison.OrdinalIgnoreCase))
                txt = System.Text.Encoding.Default.GetString(buffer).Trim();
            else
                throw new IndexOutOfRangeException(String.Format(LocalizeExtensions.Localize("给定的字符串编码错误:{0}", "PeltaLin.AIModule"), ec));
            // Trim strips whitespace but not NUL, so a slot holding "ab\0  " becomes "ab\0" and
            // then "ab".
            txt = txt.TrimEnd('\0');
            return txt;
        }

        public static List<string> ParseStrings(string txt, string separator)
        {
            // An empty string yields an empty list rather than one empty entry; otherwise empty
            // pieces are kept, so "a,,b" split on "," gives three items.
            if(txt.Equals(""))
            {
                return new List<string>();
            }
            List<string> words = new List<string>(txt.Split(new string[] { separator }, StringSplitOptions.None));
            return words;
        }

        public static List<string> ParseStrs(byte[] buffer, int n, int m, string ec)
        {
            List<string> words = new List<string>();
            for (int i = 0; i < n; ++i)
            {
                // Slot i covers bytes i*m through i*m+m-1; with m=512 the second slot starts at
                // byte 512.
                string identity_id_raw = ReadString(buffer.Skip(i * m).Take(m).ToArray(), ec);
                words.Add(identity_id_raw);
            }
            return words;
        }

        public static byte[] EncodeStrs(List<string> words, ref int m, string ec)
        {
            // m is three bytes per character of the longest word: for "ab" and "xyz" m is 9, the
            // buffer is 18 bytes and "xyz" starts at byte 9, with unused slot bytes left zero. An
            // empty list gives m=0 and an empty buffer.
            string aggregate
                = words.Aggregate("", (max, cur) => max.Length > cur.Length ? max : cur);
            m = aggregate.Length*3;
            byte[] buffer = new byte[words.Count * m];

            for (int i = 0; i < words.Count; i++)
            {
                byte[] cur;
                if (ec.Equals("utf8", StringComparison.OrdinalIgnoreCase))
                    cur = Encoding.UTF8.GetBytes(words[i]);
                else if (ec.Equals("default", StringComparison.OrdinalIgnoreCase))
                    cur = Encoding.Default.GetBytes(words[i]);
                else
                    throw new IndexOutOfRangeException(String.Format(LocalizeExtensions.Localize("给定的字符串编码错误:{0}", "PeltaLin.AIModule"), ec));

                Buffer.BlockCopy(cur, 0, buffer, i * m, cur.Length);
            }
            return buffer;
        }
        public static void PrepareBatchRegisterInput(List<string> identity_ids, List<string> category_ids, ref int m_id, ref int m_cat, ref byte[] identity_id_buffer, ref byte[] category_id_buffer, string ec)
        {
        }
    }
}
