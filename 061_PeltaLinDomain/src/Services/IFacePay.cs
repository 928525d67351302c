/*
 * Gets a FaceCode wrapped in ApiResult, in synchronous and Task-based forms.
 */
using PeltaLin.Domain.Objects;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Services
{
    public interface IFacePay
    {
        Task<ApiResult<FaceCode>> GetFaceCodeAsync();

        ApiResult<FaceCode> GetFaceCode();
    }
}
