using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IUhfRFIDBindingRepository
    {
        /// <summary>
        /// Binds a printed RFID tag (its EPC) to the product, unless the tag is already bound to
        /// another product (conflictBinding is that binding); the device framework's
        /// RfidPrintValidator calls it after each tag is written.
        /// </summary>
        bool TryReserveAndBindEpc(string rfidCardEpc, long productUid, int rfidCardStatus, bool upload, out UhfRFIDProductBinding conflictBinding, out string conflictMessage);
    }
}
