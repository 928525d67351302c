/*
 * Declares two argumentless calls that each return a string.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface ICRM_MiniAppServices : IBaseServices
    {
        string GetCRM_MiniAppImagePathLinkToCustomer();
        string GetKFMiniCode();
    }
}
