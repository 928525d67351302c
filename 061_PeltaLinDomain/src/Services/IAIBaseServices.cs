/*
 * An IBaseServices extension that uploads one collected AI image.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAIBaseServices : IBaseServices
    {
        void UploadImage(CollectAIImage collectAIImage);
    }
}
