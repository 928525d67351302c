/*
 * Declares the store-cloud side of AI recognition: loading AI images and store AI config,
 * uploading images and image mappings, removing a learned product by barcode and image id, and
 * studying, replacing and re-uploading learned products. StudyProduct and ReplaceProduct use the
 * request and response models of IAIRecognitionService.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAIStoreCloudServices:IBaseServices
    {
        bool LoadAiImages(bool isHasLastTime, LoadAiImagesRequestModel requestModel, bool isRefreshFeature);
        bool AiImageUpload(AiImageUploadRequestModel model, out string msg);
        LoadStoreAiConfigResponseModel LoadStoreAiConfig(out string msg);
        bool RemoveModeProduct(string barcode, string imageId, out string msg);
        bool AICheckMode();
        AIProductScanResponseModel StudyProduct(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel ReplaceProduct(AIProductScanRequestModel requestModel);
        bool AICheckModeVersion(out string versionMsg);

        bool ReUploadStudyProduct();

        void UploadImageMapping(AIProductScanRequestModel requestModel);
    }
}
