using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class UhfRFIDBindingRepository
    {
        /// <summary>
        /// The check and the binding run under the lock of the other insert paths, so two printers
        /// cannot bind one EPC to two products. A tag already bound to this product is bound again
        /// (its status and upload refreshed).
        /// </summary>
        public bool TryReserveAndBindEpc(string rfidCardEpc, long productUid, int rfidCardStatus, bool upload, out UhfRFIDProductBinding conflictBinding, out string conflictMessage)
        {
            conflictBinding = null;
            conflictMessage = string.Empty;
            lock (AddToDataLock)
            {
                var existing = GetUhfRFIDEpcBinding(rfidCardEpc);
                if (existing != null && existing.productUid != productUid)
                {
                    conflictBinding = existing;
                    conflictMessage = "RFID标签已绑定其他商品。";
                    return false;
                }
                if (!AddBinding(new Dictionary<string, long> { { rfidCardEpc, productUid } }, rfidCardStatus, upload))
                {
                    conflictMessage = "RFID标签绑定保存失败。";
                    return false;
                }
                return true;
            }
        }
    }
}
