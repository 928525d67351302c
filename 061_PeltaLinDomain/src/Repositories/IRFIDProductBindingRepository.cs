/*
 * Manages bindings between RFID card ids and products: adding them, deleting them by product or by
 * card, and reading them.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IRFIDProductBindingRepository
    {
        /// <summary>
        /// Takes two lists and returns one bool for the whole call.
        /// </summary>
        bool AddBinding(List<RFIDProductBinding> list, List<RFIDProductBinding> alreadyBindTags);
        bool DeleteBindingProduct(long productUid);
        bool DeleteBindingRFIDCard(string rfidCardId);
        IEnumerable<RFIDProductBinding> GetRFIDProductBindingList(long productUid);
        IEnumerable<RFIDProductBinding> GetRFIDProductBindingList(List<string> rfidCardIds);
        IEnumerable<RFIDProductBinding> GetRFIDProductBindingAll();
        /// <summary>
        /// Returns RFIDProduct entries for card ids, whereas the method above returns the bindings.
        /// </summary>
        IEnumerable<RFIDProduct> GetRFIDProductList(List<string> rfidCardIds);
    }
}
