using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.Infrastructure.Barcode
{
    /// <summary>
    /// Code 128 encoder. An all-digit value of even length uses code set C, anything else code
    /// set B. Encoded_Value holds one character per module: '1' for bar, '0' for space.
    /// </summary>
    public class Code128
    {
        private const int StartB = 104;
        private const int StartC = 105;
        private const string Stop = "2331112";

        private static readonly string[] Patterns =
        {
            "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
            "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
            "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
            "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
            "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
            "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
            "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
            "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
            "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
            "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
            "114131", "311141", "411131", "211412", "211214", "211232"
        };

        public Code128(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Code128 needs a value.", nameof(value));

            Raw_Data = value;
            Encoded_Value = Encode(value);
        }

        public string Raw_Data { get; }

        public string Encoded_Value { get; }

        private static string Encode(string value)
        {
            var codes = new List<int>();
            if (value.Length % 2 == 0 && value.All(char.IsDigit))
            {
                codes.Add(StartC);
                for (int i = 0; i < value.Length; i += 2)
                {
                    codes.Add(int.Parse(value.Substring(i, 2)));
                }
            }
            else
            {
                codes.Add(StartB);
                foreach (char c in value)
                {
                    if (c < 32 || c > 127)
                        throw new ArgumentException("Code128 code set B cannot encode '" + c + "'.", nameof(value));
                    codes.Add(c - 32);
                }
            }

            int checksum = codes[0];
            for (int i = 1; i < codes.Count; i++)
            {
                checksum += codes[i] * i;
            }
            codes.Add(checksum % 103);

            var modules = new StringBuilder();
            foreach (int code in codes)
            {
                AppendModules(modules, Patterns[code]);
            }
            AppendModules(modules, Stop);
            return modules.ToString();
        }

        /// <summary>
        /// Widths alternate bar, space, bar...; every pattern starts with a bar.
        /// </summary>
        private static void AppendModules(StringBuilder modules, string widths)
        {
            for (int i = 0; i < widths.Length; i++)
            {
                modules.Append(i % 2 == 0 ? '1' : '0', widths[i] - '0');
            }
        }
    }
}
