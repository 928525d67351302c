/*
 * Reads all user print templates, or one by its numeric print type.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IUserPrintTemplateRepository
    {
        List<UserPrintTemplate> GetAllUserPrintTemplate();

        UserPrintTemplate GetUserPrintTemplateByPrintType(long printType);
    }
}
