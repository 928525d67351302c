/*
 * Loads the order note quick phrases that belong to one int content type.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IOrderNoteQuickPhrasesRepository
    {
        List<OrderNoteQuickPhrases> GetOrderNoteQuickPhrasesByContentType(int contentType);
    }
}
