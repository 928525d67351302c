using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services.Implementations;

namespace PeltaLin.ProductModule.ViewModels.AI
{
    /// <summary>
    /// The AI study window's model (AIStudyWindow): the product chosen to learn, the product areas
    /// the recogniser found in the last frame, and the learn, collect and scan calls that go to
    /// the configured AI recognition engine (AIRecognitionServiceFactory).
    /// </summary>
    public class AIStudyViewModel : Bindable
    {
        private Product currentProduct;
        private string learnProductTips;
        private List<ProductImageRecognitionResponseModel> productAreas = new List<ProductImageRecognitionResponseModel>();
        private List<Product> recognizedProducts = new List<Product>();

        /// <summary>
        /// The handler of the product selector beside the camera; a pick sets CurrentProduct.
        /// </summary>
        public IProductHandler ProductHandler { get; set; }

        public Product CurrentProduct
        {
            get { return currentProduct; }
            set { RaiseNotifyPropertyChanged(ref currentProduct, value); }
        }

        public string LearnProductTips
        {
            get { return learnProductTips; }
            set { RaiseNotifyPropertyChanged(ref learnProductTips, value); }
        }

        /// <summary>
        /// The product areas of the last recognised frame.
        /// </summary>
        public List<ProductImageRecognitionResponseModel> ProductAreas
        {
            get { return productAreas; }
            private set { RaiseNotifyPropertyChanged(ref productAreas, value); }
        }

        /// <summary>
        /// The products the last scan recognised, best first.
        /// </summary>
        public List<Product> RecognizedProducts
        {
            get { return recognizedProducts; }
            private set { RaiseNotifyPropertyChanged(ref recognizedProducts, value); }
        }

        /// <summary>
        /// Real-time collection in the study window (setting AIIsGather "1").
        /// </summary>
        public bool AIIsGather
        {
            get { return ObjectsContainer.GetObject<ISystemSettingRepository>(false)?.EqualsValue(SystemSettingKey.AIIsGather, "1") == true; }
        }

        /// <summary>
        /// The engine recognises products inside borders (baking, dishes, plate engines), so a
        /// product is learnt with the areas of the frame.
        /// </summary>
        public bool IsShowStudyButton
        {
            get
            {
                var engine = AIProductExpandServicesV4.AIScanEnumType;
                return engine == AISettingsEnum.AIBakingDllV4 || engine == AISettingsEnum.AIDishesDllV4 || engine == AISettingsEnum.AIPlateDllV4;
            }
        }

        public void ProductAreaBulidToAiProductNodeViewModel(IEnumerable<ProductImageRecognitionResponseModel> areas)
        {
            ProductAreas = areas?.ToList() ?? new List<ProductImageRecognitionResponseModel>();
        }

        /// <summary>
        /// Keeps the frame (with its areas) for later study; false when no engine answers.
        /// </summary>
        public bool CollectionUpload(byte[] buffer)
        {
            var service = AIRecognitionServiceFactory.Create();
            if (service == null || buffer == null) return false;
            var response = service.AIStudyBak(new AIProductScanRequestModel
            {
                Buffer = buffer,
                IsAutoBak = true,
                ProductAreas = ProductAreas,
                Product = CurrentProduct,
                BarCode = CurrentProduct?.fullBarcode
            });
            return response != null && response.Result;
        }

        public bool AILearnOfflineWithBorder(byte[] buffer)
        {
            return Learn(buffer, ProductAreas);
        }

        public bool AILearnOfflineNotBorder(byte[] buffer)
        {
            return Learn(buffer, null);
        }

        private bool Learn(byte[] buffer, IEnumerable<ProductImageRecognitionResponseModel> areas)
        {
            var service = AIRecognitionServiceFactory.Create();
            if (service == null || buffer == null || CurrentProduct == null) return false;
            var response = service.AILearnOffline(new AIProductScanRequestModel
            {
                Buffer = buffer,
                IsStudy = true,
                Product = CurrentProduct,
                BarCode = CurrentProduct.fullBarcode,
                ProductAreas = areas
            });
            return response != null && response.Result;
        }

        /// <summary>
        /// Recognises the frame and keeps the product areas found.
        /// </summary>
        public void ScanResult(byte[] buffer)
        {
            var response = Recognize(buffer);
            ProductAreaBulidToAiProductNodeViewModel(response != null && response.Result ? response.ProductAreas : null);
        }

        /// <summary>
        /// Recognises the frame and keeps the first <paramref name="count"/> products it names.
        /// </summary>
        public void GetAILastProduct(byte[] buffer, int count)
        {
            var response = Recognize(buffer);
            var barcodes = (response != null && response.Result ? response.ScanResultNameList : null)
                ?.Where(o => !string.IsNullOrWhiteSpace(o)).Take(count).ToArray();
            if (barcodes == null || barcodes.Length == 0)
            {
                RecognizedProducts = new List<Product>();
                return;
            }
            var products = ObjectsContainer.GetObject<IProductRepository>().GetProducts(barcodes) ?? Enumerable.Empty<Product>();
            RecognizedProducts = barcodes.Select(b => products.FirstOrDefault(p => p.fullBarcode == b || p.barcode == b)).Where(p => p != null).ToList();
        }

        private static AIProductScanResponseModel Recognize(byte[] buffer)
        {
            var service = AIRecognitionServiceFactory.Create();
            if (service == null || buffer == null) return null;
            return service.AIRecognize(new AIProductScanRequestModel { Buffer = buffer });
        }
    }
}
