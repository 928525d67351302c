/*
 * Declares requesting an UPYUN REST API auth code, returning a response model and a message.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IUploadFileServices : IBaseServices
    {
        bool GetUPYUNRestApiAuthCode(RenvarixAuthRequestModel model, out RenvarixAuthSuccessResponseModel responseModel,
            out string msg);
    }
}
