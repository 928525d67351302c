/*
 * Declares storage for two kinds of history record: AIProductReplaceHistory, looked up by
 * changeProductUid, and AIProductAddHistory, looked up by product uid. Each kind has a full list,
 * a lookup, and add and update operations that report success as a bool.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIProductRepository
    {

        IEnumerable<AIProductReplaceHistory> GetAIProductReplaceHistoryList(long changeProductUid);

        /// <summary>
        /// Narrows the lookup to both changeProductUid and productUid but still returns a sequence,
        /// so callers must handle zero or several matches.
        /// </summary>
        IEnumerable<AIProductReplaceHistory> GetAIProductReplaceHistory(long changeProductUid, long productUid);

        bool AddAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistory);

        bool UpdateAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistory);

        IEnumerable<AIProductAddHistory> GetAIProductAddHistoryList();

        IEnumerable<AIProductAddHistory> GetAIProductAddHistory(long productUid);

        bool AddAIProductAddHistory(AIProductAddHistory aIProductAddHistory);

        bool UpdateAIProductAddHistory(AIProductAddHistory aIProductAddHistory);
    }
}
