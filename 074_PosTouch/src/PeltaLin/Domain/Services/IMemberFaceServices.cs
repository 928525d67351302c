/*
 * Declares adding a customer image recognition record, returning an integer result.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IMemberFaceServices : IBaseServices
    {
        int addCustomerImageRecognition(AddCustomerImageRecognitionRequestModel requestModel);
    }
}
