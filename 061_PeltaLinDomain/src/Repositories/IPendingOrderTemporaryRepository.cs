/*
 * Declares storage for temporary pending-order records keyed by table status UId: save,
 * insert-or-update and update write one record, two getters read it back as stored or as a
 * PendingOrderExtend, and Delete removes it by key.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
	public partial interface IPendingOrderTemporaryRepository
	{
		bool Save(PendingOrderTemporary pendingOrderTemporary);
        bool InsertOrUpdate(PendingOrderTemporary pendingOrderTemporary);

		bool Update(PendingOrderTemporary pendingOrderTemporary);

		PendingOrderExtend GetPendingOrderExtendFromTemporary(long tableStatusUid);

		PendingOrderTemporary GetPendingOrderTemporary(long tableStatusUid);
		
		bool Delete(long tableStatusUid);

		void DeleteInvalid();
	}
}
