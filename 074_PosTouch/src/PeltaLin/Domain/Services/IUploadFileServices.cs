/*
 * Obtains an authorization response model for a REST upload API from a request model.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IUploadFileServices : IBaseServices
    {
        RenvarixAuthSuccessResponseModel GetUPYUNRestApiAuthCode(RenvarixAuthRequestModel model);
    }
}
