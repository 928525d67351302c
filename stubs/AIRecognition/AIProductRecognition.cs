// Stand-in for the AI product recognition engines: the recognition process on the till's
// computer ("VirtualNetworkMode") and the recognition accelerator card ("DirectMode") that
// recognise products in a camera image and learn new ones. Neither engine can be had here: no
// product is found or learnt, every engine command answers that AI recognition is not available,
// and images are given back unchanged.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>The recognition process on the till (stand-in: recognises nothing).</summary>
    public class AIProductServices : IAIProductServices
    {
        protected const string NotAvailable = "AI识别服务不可用";

        /// <summary>Cuts the given area out of an image (a learnt product's part of the camera picture).</summary>
        public static Image CopyImageArea(Image source, Rectangle area)
        {
            area.Intersect(new Rectangle(0, 0, source.Width, source.Height));
            var target = new Bitmap(area.Width, area.Height);
            using (var graphics = Graphics.FromImage(target))
            {
                graphics.DrawImage(source, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
            }
            return target;
        }

        /// <summary>The image as JPEG bytes (as it is uploaded).</summary>
        public static byte[] GetImageBuffer(Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        public virtual void UploadImage(CollectAIImage collectAIImage)
        {
        }

        public virtual void UploadImage(CollectAIImage collectAIImage, List<ProductImageRecognitionResponseModel> removeProductAreas, List<ProductImageRecognitionResponseModel> replaceProductAreas, List<ProductImageRecognitionResponseModel> addProductAreas)
        {
        }

        public virtual AIProductScanResponseModel FindProduct(AIProductScanRequestModel requestModel)
        {
            return null;
        }

        public virtual bool FindProduct(byte[] buffer, float xCoefficient, float yCoefficient, out IEnumerable<ProductImageRecognitionResponseModel> productAreas, out string msg, float checkScore)
        {
            productAreas = new List<ProductImageRecognitionResponseModel>();
            msg = NotAvailable;
            return false;
        }

        public virtual bool DetectProduct(byte[] buffer, float xCoefficient, float yCoefficient, out IEnumerable<ProductImageRecognitionResponseModel> productAreas, out string msg)
        {
            productAreas = new List<ProductImageRecognitionResponseModel>();
            msg = NotAvailable;
            return false;
        }

        public virtual bool LearnProduct(Image baseImage, byte[] buffer, float xCoefficient, float yCoefficient, Product product, out string msg, out IEnumerable<ProductImageRecognitionResponseModel> productAreas)
        {
            productAreas = new List<ProductImageRecognitionResponseModel>();
            msg = NotAvailable;
            return false;
        }

        public virtual bool RemoveLearnProduct(string barcode, string id, out string msg)
        {
            msg = NotAvailable;
            return false;
        }

        public virtual Image CheckProductInImage(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas, bool drawCaption = true, bool drawReSelectimage = true, bool drawSolidBrush = true)
        {
            return source;
        }

        public virtual Image CheckProductInImage(Image source, int width, int height, IEnumerable<ProductImageRecognitionResponseModel> productAreas, bool drawCaption = true, bool drawReSelectimage = true, bool drawSolidBrush = true)
        {
            return source;
        }

        public virtual Image ReselectProduct(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas, ProductImageRecognitionResponseModel productArea, Product newProduct)
        {
            return source;
        }

        public virtual Image ReselectProduct(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas, ProductImageRecognitionResponseModel productArea, Product newProduct, out byte[] reSelectBytes)
        {
            reSelectBytes = null;
            return source;
        }

        public virtual Image RemoveProduct(Image source, ref IEnumerable<ProductImageRecognitionResponseModel> productAreas, ProductImageRecognitionResponseModel productArea)
        {
            return source;
        }

        public virtual bool UpdateAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistroy) { return false; }

        public virtual bool UpdateAIProductAddHistory(AIProductAddHistory aIProductReplaceHistroy) { return false; }

        public virtual bool SetScore(float score, out string msg) { msg = NotAvailable; return false; }

        public virtual bool UploadAiModel(out string msg) { msg = NotAvailable; return false; }

        public virtual bool AutoBackupAiModel() { return false; }

        public virtual bool UploadAiModelToAiTool(long uid, string deviceUid, out string msg) { msg = NotAvailable; return false; }

        public virtual bool SyncAiModel() { return false; }

        public virtual bool InitiAi(out string msg) { msg = NotAvailable; return false; }

        public virtual bool GetYSCImgIds(out string msg) { msg = NotAvailable; return false; }

        public virtual bool GetVersion(out string msg) { msg = NotAvailable; return false; }

        public virtual bool GetBelongS(out string msg) { msg = NotAvailable; return false; }

        public virtual bool ModifyGSZH(out string msg) { msg = NotAvailable; return false; }

        public virtual bool GetRZFile(out string msg) { msg = NotAvailable; return false; }

        public virtual bool UpdateModel(out string msg) { msg = NotAvailable; return false; }

        public virtual bool ReBootAI(out string msg) { msg = NotAvailable; return false; }
    }

    /// <summary>The recognition accelerator card (stand-in: recognises nothing).</summary>
    public class AIProductWithAcceleratorCard : AIProductServices
    {
        /// <summary>The ids of the product images learnt on the card (no card here: none).</summary>
        public static string[] GetAcceleratorCardAllIds()
        {
            return new string[0];
        }

        /// <summary>Removes a learnt image from the card (no card here: nothing is removed).</summary>
        public static bool DeleteCard(string id, string barcode, out string msg)
        {
            msg = NotAvailable;
            return false;
        }

        /// <summary>Registers a zipped batch of learnt images on the card (no card here: nothing is registered).</summary>
        public static bool BatchRegisterCard(byte[] fileBuffer, out string msg, int connectTimeout, int readTimeout)
        {
            msg = NotAvailable;
            return false;
        }

        /// <summary>Learns a product on the card from the selected image area (no card here: nothing is learnt).</summary>
        public static bool LearnProduct(Image baseImage, byte[] buffer, float xCoefficient, float yCoefficient, Product product, out string msg, out IEnumerable<ProductImageRecognitionResponseModel> productAreas, out string[] learnImageBuffer, out string[] deleteProductImageIds)
        {
            msg = NotAvailable;
            productAreas = new List<ProductImageRecognitionResponseModel>();
            learnImageBuffer = new string[0];
            deleteProductImageIds = new string[0];
            return false;
        }

        /// <summary>Downloads a card model and installs it on the card (no card here: nothing is installed).</summary>
        public static bool DownModelAndUpdate(string downloadUrl, out DownloadResponseModel downloadResponse)
        {
            downloadResponse = new DownloadResponseModel { Msg = NotAvailable };
            return false;
        }
    }

    /// <summary>The image upload of the recognition engines (stand-in: the image store cannot be reached, nothing is uploaded, IsUpload stays false).</summary>
    public class AIBaseServices
    {
        public virtual void UploadImage(CollectAIImage collectAIImage)
        {
        }
    }

    /// <summary>The retail engine's learnt-image store (stand-in: nothing is learnt, so nothing is deleted).</summary>
    public static class AIRetailModeServices
    {
        public static AIProductScanResponseModel AIDeleteID(AIProductScanRequestModel requestModel)
        {
            return new AIProductScanResponseModel { Result = false, Msg = "AI识别服务不可用" };
        }
    }
}

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The fresh-food recognizer's command (run in the till or in its x86 host process; stand-in: it cannot be
    /// started, recognises nothing and answers every host command that AI recognition is not available).
    /// </summary>
    public class FreshAIHanleCommand : PeltaLin.Core.Hosting.IHostCommand
    {
        private const string NotAvailable = "AI识别服务不可用";

        public bool InitiAi(out string msg)
        {
            msg = NotAvailable;
            return false;
        }

        public AIProductScanResponseModel FindProduct(AIProductScanRequestModel requestModel)
        {
            return new AIProductScanResponseModel { Result = false, Msg = NotAvailable, ProductAreas = new List<ProductImageRecognitionResponseModel>() };
        }

        public string ProcessCommand(string method, string argument)
        {
            return PeltaLin.Infrastructure.Data.JsonHelper.ToJson(new AIProductScanResponseModel { Result = false, Msg = NotAvailable });
        }
    }
}
