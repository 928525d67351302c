using System.Collections.Generic;
using System.Globalization;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// Reads an import file of the template's form: a line per product, its barcode and counted
    /// stock separated by a comma; lines whose count is no number (the head line) are skipped.
    /// </summary>
    public static class StockTakingImportFile
    {
        public static List<KeyValuePair<string, decimal>> Read(string text)
        {
            var counts = new List<KeyValuePair<string, decimal>>();
            foreach (var line in (text ?? string.Empty).Split('\n'))
            {
                var fields = line.Trim().Split(',');
                decimal count;
                if (fields.Length < 2 || fields[0].Trim().Length == 0
                    || !decimal.TryParse(fields[1].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out count))
                {
                    continue;
                }
                counts.Add(new KeyValuePair<string, decimal>(fields[0].Trim(), count));
            }
            return counts;
        }
    }
}
