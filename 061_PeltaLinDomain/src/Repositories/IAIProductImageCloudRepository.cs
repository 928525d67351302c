/*
 * Stores AIProductImageCloud rows. It can add one, replace a list, and delete by image id or ids.
 * It can query by filter text with sort order, by keyword page, or fetch the latest one.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIProductImageCloudRepository
    {
        bool Add(AIProductImageCloud model);
        bool Replace(List<AIProductImageCloud> list);
        bool RemoveAll();
        bool Remove(string imageId);
        bool Delete(string imageIds);
        IEnumerable<AIProductImageCloud> GetAIProductImageCloud(string sqlWhere, string orderbyCoulmn, bool isAsc = true);
        /// <summary>
        /// Returns one page of pageSize rows and gives the total match count through recordCount.
        /// </summary>
        IEnumerable<AIProductImageCloud> GetAIProductImageCloudRanges(string keyword, int pageIndex, int pageSize, out int recordCount);
        AIProductImageCloud GetLatelyAIProductImageCloud();
    }
}
