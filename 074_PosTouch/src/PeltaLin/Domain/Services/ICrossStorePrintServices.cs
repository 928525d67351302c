/*
 * Declares adding cross-store print info with a retry count chosen by the caller, and listing the
 * cross-store KDS settings that can be used.
 */
namespace PeltaLin.Domain.Services
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    public interface ICrossStorePrintServices : IBaseServices
    {
        bool AddCrossStorePrintInfo(AddCrossStorePrintInfoRequestModel model, int retryTimes);
        List<CrossStoreKdsSetting> QueryCanUseCrossStoreKdsSettings();
    }
}
