/*
 * Declares the lower-level recognition engine calls: initialise and de-initialise, recognise,
 * learn online or offline, delete, update the model, back up, synchronise data, and list or count
 * image ids. Every call answers with an AIProductScanResponseModel, so callers inspect that object
 * rather than a bool.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAIRecognitionService
    {
        AIProductScanResponseModel AIInit();
        AIProductScanResponseModel AIRecognize(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel AILearnOnline(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel AILearnOffline(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel AIDelete(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel AIUpdateModel(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel AIStudyBak(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel AISynchronousData(AIProductScanRequestModel requestModel);
        AIProductScanResponseModel AIGetImageIds();
        AIProductScanResponseModel AIDeInit();
        AIProductScanResponseModel AIGetImageCount();
    }
}
