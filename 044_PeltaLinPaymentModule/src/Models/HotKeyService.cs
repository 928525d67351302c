/*
 * Selects the hot keys shown on the payment screen from the repository. It keeps only entries
 * whose IsShow equals 2 and that match the client's industry version. Entries that also match the
 * second industry version come first. Entries with a matching industry and no second version
 * follow. Entries without an industry version are never returned.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Models
{
    internal class HotKeyService
    {
        /// <summary>
        /// 获取支付界面的快捷键
        /// </summary>
        /// <returns></returns>
        public List<HotKey> GetHotKeysOfPaymentModule()
        {
            List<HotKey> results = new List<HotKey>();

            // A null repository result becomes an empty list, so the method returns an empty list
            // rather than null.
            List<HotKey> hotKeys = ObjectsContainer.GetObject<IHotKeyRepository>().GetAll();
            if (hotKeys != null)
            {
                hotKeys = (from o in hotKeys
                                 where o.IsShow == 2
                                 select o).ToList();
            }
            if (hotKeys == null)
            {
                hotKeys = new List<HotKey>();
            }
            // First pass: exact matches on both industry and second industry version.
            foreach (var hotKey in hotKeys)
            {
                if (hotKey.IndustryVersion.HasValue)
                {
                    if (hotKey.IndustryVersion.Value == PosClientContext.IndustryVersion)
                    {
                        if (hotKey.SecondIndustryVersion.HasValue)
                        {
                            if (hotKey.SecondIndustryVersion.Value == PosClientContext.SecondIndustryVersion)
                            {
                                results.Add(hotKey);
                            }
                        }
                    }
                }
            }
            // Second pass adds industry matches with no second version. It skips Ids already
            // added, so exact matches from the first pass are not duplicated.
            foreach (var hotKey in hotKeys)
            {
                if (!results.Any((o) => { return o.Id == hotKey.Id; }))
                {
                    if (hotKey.IndustryVersion.HasValue)
                    {
                        if (hotKey.IndustryVersion.Value == PosClientContext.IndustryVersion)
                        {
                            if (hotKey.SecondIndustryVersion.HasValue)
                            {
                                if (hotKey.SecondIndustryVersion.Value == PosClientContext.SecondIndustryVersion)
                                {
                                    results.Add(hotKey);
                                }
                            }
                            else
                            {
                                results.Add(hotKey);
                            }
                        }
                    }
                }
            }
            return results;
        }
    }
}
