/*
 * Turns the sale-guider JSON strings of linked tables into either a display text or one shared
 * guider list. Each string is parsed into a list, with blank or unparsable input becoming an empty
 * list, and each list gets a key built from every guider's uid, name, job number and type. Both
 * public methods treat the tables as agreeing only when all their keys are equal, and then use the
 * first record's guiders for the result.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.ChineseFoodPage.TableAction.LorroDor
{
    /// <summary>
    /// 连台桌台列表导购展示解析工具
    /// </summary>
    public static class LorroDorGuiderDisplayHelper
    {
        public const string NoneText = "无";
        public const string MultipleText = "多个导购";

        /// <summary>
        /// A table with no guiders still adds a record with an empty key, so one table with a
        /// guider and one without returns MultipleText.
        /// </summary>
        public static string Resolve(IEnumerable<string> guiderJsons)
        {
            List<GuiderRecord> records = BuildRecords(guiderJsons).ToList();
            if (!records.Any())
            {
                return NoneText;
            }

            if (records.Select(o => o.Key).Distinct().ToList().Count > 1)
            {
                return MultipleText;
            }

            // All keys are equal at this point, so the first record stands for every table.
            List<SaleGuider> guiders = records.First().Guiders;
            if (guiders == null || !guiders.Any())
            {
                return NoneText;
            }

            // Each guider is shown as its name, followed by its job number when it has one, and
            // the guiders are joined with "、".
            return string.Join("、", guiders.Select(FormatGuider).ToArray());
        }

        /// <summary>
        /// 解析连台桌台共享的整单导购。
        /// </summary>
        /// <param name="guiderJsons">连台桌台的导购JSON列表。</param>
        /// <returns>统一后的导购列表；无导购或多个不同导购时返回空集合。</returns>
        public static List<SaleGuider> ResolveUnifiedGuiders(IEnumerable<string> guiderJsons)
        {
            List<GuiderRecord> records = BuildRecords(guiderJsons).ToList();
            if (!records.Any())
            {
                return new List<SaleGuider>();
            }

            if (records.Select(o => o.Key).Distinct().ToList().Count > 1)
            {
                return new List<SaleGuider>();
            }

            // Returns an empty list, rather than null, for no input, for disagreeing tables and
            // for a null guider list.
            return records.First().Guiders ?? new List<SaleGuider>();
        }

        /// <summary>
        /// Evaluated lazily; a null input yields no records, and an empty string yields a record
        /// with an empty guider list.
        /// </summary>
        private static IEnumerable<GuiderRecord> BuildRecords(IEnumerable<string> guiderJsons)
        {
            if (guiderJsons == null)
            {
                yield break;
            }

            foreach (string guiderJson in guiderJsons)
            {
                List<SaleGuider> guiders = ParseGuiders(guiderJson);
                yield return new GuiderRecord
                {
                    Guiders = guiders,
                    Key = BuildKey(guiders)
                };
            }
        }

        private static List<SaleGuider> ParseGuiders(string guiderJson)
        {
            if (string.IsNullOrWhiteSpace(guiderJson))
            {
                return new List<SaleGuider>();
            }

            // Any deserialization exception is swallowed and treated the same as no guiders.
            try
            {
                return JsonConvert.DeserializeObject<List<SaleGuider>>(guiderJson)
                    ?? new List<SaleGuider>();
            }
            catch (Exception)
            {
                return new List<SaleGuider>();
            }
        }

        /// <summary>
        /// The key depends on order, so the same guiders listed in a different order produce
        /// different keys and count as different.
        /// </summary>
        private static string BuildKey(IEnumerable<SaleGuider> guiders)
        {
            if (guiders == null || !guiders.Any())
            {
                return string.Empty;
            }

            return string.Join("|", guiders.Select(o =>
                $"{o.GuiderUid},{o.GuiderName},{o.GuiderJobNumber},{o.GuiderType}").ToArray());
        }

        /// <summary>
        /// A null guider formats as an empty string, which still adds a separator when joined.
        /// </summary>
        private static string FormatGuider(SaleGuider guider)
        {
            if (guider == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(guider.GuiderJobNumber))
            {
                return guider.GuiderName ?? string.Empty;
            }

            return string.Format("{0} {1}", guider.GuiderName, guider.GuiderJobNumber);
        }

        private class GuiderRecord
        {
            public List<SaleGuider> Guiders { get; set; }

            public string Key { get; set; }
        }
    }
}
