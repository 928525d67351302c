/*
 * Turns a camera image into a list of recognised item names with scores, then turns those names
 * into product nodes for a picker. Scan sends the image bytes to a recognition service only when
 * the configured scan type is one of two client kinds. It packs the non-blank names and their
 * scores into an AIScanResult. GetProducts later reads that result from a FreshAiProductSeletor
 * and looks the names up as product barcodes. It can drop some products by a lifecycle attribute,
 * then wraps each remaining product in a node tied to the selector's scan id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System.Drawing;
using PeltaLin.ProductModule.ViewModels.ProductNode;

namespace PeltaLin.ProductModule.Models
{
    /// <summary>
    /// AI菜品识别（原始版）
    /// </summary>
    public class AIProductDataProvider : IAIProductDataProvider
    {
        /// <summary>
        /// 识别数据类型
        /// </summary>
        public AIProductDataType AIProductDataType { get; set; }
        /// <summary>
        /// Always throws NotSupportedException, so recognition here is reachable only through Scan.
        /// </summary>
        public AiProductTaskResult GetAIScanProducts(Bitmap bitmap, bool rescan, Guid scanBatchId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds nodes for every matched product in one pass: the page number and page size are
        /// not used, and recordCount stays 0. A selector that is not a FreshAiProductSeletor, or
        /// one with a missing or empty scan result, yields an empty list.
        /// </summary>
        public IEnumerable<NodeViewModel> GetProducts(ProductSelector productSeletor, int currentPageNum, int pageSize, out int recordCount)
        {
            recordCount = 0;
            var result = new List<NodeViewModel>();
            if (productSeletor is FreshAiProductSeletor)
            {
                var deepLearningProductSeletor = productSeletor as FreshAiProductSeletor;
                if (deepLearningProductSeletor.ScanResult != null && deepLearningProductSeletor.ScanResult.Items?.Count() > 0)
                {
                    //通过识别返回的菜品名称，匹配菜品id
                    var itemNames = deepLearningProductSeletor.ScanResult.Items.Select(t => t.Barcode).ToArray();
                    IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                    // Scan stores each recognised name in the Barcode field, so this lookup runs
                    // on those names.
                    IEnumerable<Product> products = productRepository.GetProducts(itemNames);
                    if (this.AIProductDataType == AIProductDataType.FreshAIProductByFactoryOBM)
                    {
                        // The lifecycle filter runs only when all three conditions hold: this data
                        // type, one of the two industry versions, and product lifecycle turned on.
                        if (PosClientContext.IndustryVersion == IndustryVersion.O2OScaleShoothing || PosClientContext.IndustryVersion == IndustryVersion.服装批发)
                        {
                            if (PosClientContext.IsUseProductLifeCycle)
                            {
                                // A product is dropped only when its common attribute has IsNewly
                                // equal to 5. A product with no attribute record is kept, because
                                // a null compared with 5 is not equal. This makes one repository
                                // query per product.
                                products = products?.Where(product =>
                                {
                                    var attr = productRepository.GetProductCommonAttributeByProductUId(product.uId);
                                    return attr?.IsNewly != 5;
                                }).ToList();
                            }
                        }
                    }
                    if (products != null && products.Count() > 0)
                    {
                        foreach (var p in products)
                        {
                            // Each node receives the selector and its ScanGuid along with the
                            // product.
                            var nodeViewModel = new FreshAiProductNodeViewModel(p, deepLearningProductSeletor, deepLearningProductSeletor.ScanGuid);
                            result.Add(nodeViewModel);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an AIScanResult with no image, batch id or items set when the bytes are null,
        /// the scan type is another kind, the service reports failure, or no names come back.
        /// </summary>
        public AIScanResult Scan(ProductSelector productSeletor, byte[] bitmapBytes, Guid scanBatchId)
        {
            var scanResult = new AIScanResult();
            if (bitmapBytes != null)
            {
                if (AIProductExpandServicesV4.AIScanEnumType == AISettingsEnum.AliBabaClient || AIProductExpandServicesV4.AIScanEnumType == AISettingsEnum.HuaweiClient)
                {
                    // The batch id is reused as the request id, so the request and the resulting
                    // AIScanResult carry the same identifier.
                    var scanRequest = new AIProductScanRequestModel()
                    {
                        Buffer = bitmapBytes,
                        RequestId = scanBatchId.ToString(),
                    };
                    var scanResponse = AIRecognitionServiceFactory.Create().AIRecognize(scanRequest);
                    if (scanResponse.Result)
                    {
                        if (scanResponse.ScanResultNameList?.Count > 0)
                        {
                            var items = new List<AIScanProductItemResult>();
                            // Names and scores are parallel lists read at the same index, so the
                            // scores list must hold at least as many entries as the names list.
                            // Example: names [a, blank, b] with scores [0.9, 0.1, 0.7] give two
                            // items, a with 0.9 and b with 0.7.
                            for (var j = 0; j < scanResponse.ScanResultNameList.Count; j++)
                            {
                                if (!string.IsNullOrWhiteSpace(scanResponse.ScanResultNameList[j]))
                                {
                                    var item = new AIScanProductItemResult()
                                    {
                                        Barcode = scanResponse.ScanResultNameList[j],
                                        Score = scanResponse.ScanResultScoresList[j]
                                    };
                                    items.Add(item);
                                }
                            }
                            // The image and batch id are set whenever at least one name came back,
                            // even if every name was blank and Items ends up empty.
                            scanResult.ScanImageData = bitmapBytes;
                            scanResult.BatchId = scanBatchId;
                            scanResult.Items = items;
                        }
                    }
                }
            }
            return scanResult;
        }
    }
}
