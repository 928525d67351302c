/*
 * Looks up the invoice setting that belongs to one user id string.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IInvoiceUserSettingRepository
    {
        InvoiceUserSetting GetInvoiceUserSetting(string userId);
    }
}
