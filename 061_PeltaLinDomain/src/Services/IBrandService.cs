/*
 * Declares brand settings handling: checking, reading and saving BrandSettings, a read-only
 * compatibility flag, and building a brand number from a ticket sn.
 */
using PeltaLin.Domain.Objects.Payments;

namespace PeltaLin.Domain.Services
{
    public interface IBrandService
    {
        bool IsCompatibilityMode { get; }

        bool CheckBrandSettings(BrandSettings brandSettings, out string error);

        BrandSettings GetBrandSettings();

        bool SaveBrandSettings(BrandSettings brandSettings, out string error);

        string GenerateBrandNumber(string ticketSn);
    }
}
