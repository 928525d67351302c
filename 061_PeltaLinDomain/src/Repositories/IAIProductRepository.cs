/*
 * Keeps three AI product history sets. Replacement history is keyed by changeProductUid,
 * optionally with productUid. Add history is keyed by productUid. Replacement detail history is
 * read and deleted by a day count.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIProductRepository
    {
        IEnumerable<AIProductReplaceHistory> GetAIProductReplaceHistoryList(long changeProductUid);

        IEnumerable<AIProductReplaceHistory> GetAIProductReplaceHistory(long changeProductUid, long productUid);

        bool AddAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistory);

        bool UpdateAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistory);

        IEnumerable<AIProductAddHistory> GetAIProductAddHistoryList();

        /// <summary>
        /// Calls compile with an obsolete warning. The attribute names
        /// IProductRapiCashierRepository.GetProductRapiCashierEx as the place custom products moved
        /// to.
        /// </summary>
        [System.Obsolete("自定义商品整合到快速收银IProductRapiCashierRepository.GetProductRapiCashierEx,目前只有通版")]
        IEnumerable<AIProductAddHistory> GetCustomAIProductAddHistoryList();

        IEnumerable<AIProductAddHistory> GetAIProductAddHistory(long productUid);

        bool AddAIProductAddHistory(AIProductAddHistory aIProductAddHistory);

        bool UpdateAIProductAddHistory(AIProductAddHistory aIProductAddHistory);

        bool DelAIProductAddHistory(long productUid);

        /// <summary>
        /// The same int day parameter drives both this read and DelAIProductReplaceDetailHistory.
        /// </summary>
        IEnumerable<AIProductReplaceDetailHistory> GetAIProductReplaceDetailHistoryList(int day);

        bool AddAIProductReplaceDetailHistory(AIProductReplaceDetailHistory aiProductReplaceDetailHistory);

        bool DelAIProductReplaceDetailHistory(int day);
    }
}
