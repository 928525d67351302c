using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IPendingOrderTemporaryRepository
    {
        /// <summary>
        /// The draft kept for a linked-table group (the draft of one of the tables under the mark number); an
        /// empty object when there is none.
        /// </summary>
        PendingOrderExtend GetPendingOrderExtendFromTemporaryByMarkNo(string markNo);

        /// <summary>
        /// Deletes the drafts of every table under the mark number.
        /// </summary>
        bool DeleteByMarkNo(string markNo);
    }
}
