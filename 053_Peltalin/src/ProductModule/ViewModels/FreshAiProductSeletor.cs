/*
 * Runs fresh-scale image recognition through a replaceable data provider and exposes the matched
 * products through a ViewPager. Each Recognize call stamps a new ScanGuid under a lock and hands
 * it to the provider. ApplyScanResult accepts a result only if its BatchId still equals the
 * current ScanGuid, and InvalidateScanResult replaces the guid so any scan still in flight is
 * rejected. An accepted result is stored in ScanResult and the pager is refreshed, which pulls
 * pages back from the provider through LoadPageProducts. FreshUploadData reports a chosen product,
 * together with the current scan and result list, on a background task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using System.Drawing.Imaging;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.ProductModule.Models;

namespace PeltaLin.ProductModule.ViewModels
{
    public class FreshAiProductSeletor : ProductSelector
    {
        private readonly ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        /// <summary>
        /// Guards ScanGuid and ScanResult so that a recognition, an apply and an invalidate running
        /// on different threads see one consistent batch id.
        /// </summary>
        private readonly object scanStateSync = new object();

        public FreshAiProductSeletor()
        {
            // Pages are supplied by LoadPageProducts, with asynchronous loading turned off.
            Products = new ViewPager<NodeViewModel>
            {
                UseAsyncLoad = false,
                LoadPage = LoadPageProducts
            };
        }

        public ViewPager<NodeViewModel> Products { get; protected set; }

        public IAIProductDataProvider ProductDataProvider { get; set; }

        public AIScanResult ScanResult { get; set; }

        public Guid ScanGuid { get; private set; }

        /// <summary>
        /// 生鲜秤识别
        /// </summary>
        public AIScanResult Recognize(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            Guid scanGuid;
            lock (scanStateSync)
            {
                // The local copy is what goes to the provider and what is checked below. A later
                // Recognize or InvalidateScanResult changing ScanGuid therefore does not alter
                // this call's batch id.
                scanGuid = ScanGuid = Guid.NewGuid();
            }

            byte[] fileBytes;
            using (var memoryStream = new MemoryStream())
            {
                // The provider receives the bitmap as JPEG bytes.
                bitmap.Save(memoryStream, ImageFormat.Jpeg);
                fileBytes = memoryStream.ToArray();
            }

            var scanResult = ProductDataProvider.Scan(this, fileBytes, scanGuid);
            // Filtering applies only to a non-empty result for this call's batch. Other results
            // are returned untouched, and ApplyScanResult decides whether to use them.
            if (scanResult != null
                && scanResult.BatchId == scanGuid
                && scanResult.Items != null
                && scanResult.Items.Count() > 0)
            {
                var currentAlgorithmThreshold = 0.7f;
                // The 0.7 initial value is always replaced: by the parsed setting, or by 0 when
                // the setting is missing or not a number, since TryParse writes 0 on failure.
                float.TryParse(systemSettingRepository.GetValue(SystemSettingKey.AiFreshAlgorithmThreshold), out currentAlgorithmThreshold);
                // Keeps scores strictly above the threshold. With 0.8, scores of 0.9, 0.8 and 0.5
                // leave only 0.9.
                scanResult.Items = scanResult.Items.Where(t => t.Score > currentAlgorithmThreshold).ToList();

            }

            return scanResult;
        }

        /// <summary>
        /// AI识别结果应用到UI
        /// </summary>
        /// <param name="scanResult"></param>
        public bool ApplyScanResult(AIScanResult scanResult)
        {
            lock (scanStateSync)
            {
                // Stale or null results return false without touching ScanResult, so an older scan
                // cannot overwrite a newer one.
                if (scanResult == null || scanResult.BatchId != ScanGuid)
                {
                    return false;
                }

                ScanResult = scanResult;
                // Refresh is skipped for an empty result, so the pager keeps whatever it last
                // loaded even though ScanResult now holds the empty result.
                if (ScanResult.Items != null && ScanResult.Items.Count() > 0)
                {
                    Products.Refresh();
                }
                return true;
            }
        }

        public void InvalidateScanResult()
        {
            lock (scanStateSync)
            {
                ScanGuid = Guid.NewGuid();
            }
        }

        private IEnumerable<NodeViewModel> LoadPageProducts(ViewPager<NodeViewModel> pager)
        {
            var pageSize = pager.PageSize;
            // A non-positive page size yields an empty page and a zero count without calling the
            // provider.
            if (pageSize <= 0)
            {
                pager.DatasCount = 0;
                return new NodeViewModel[0];
            }

            var datasCount = 0;
            // The provider is handed this selector with the page number and size, and reports the
            // total count through the out value, which the pager needs for paging.
            var list = ProductDataProvider.GetProducts(this, pager.CurrentPageNum, pageSize, out datasCount);
            pager.DatasCount = datasCount;
            return list;
        }

        public void FreshUploadData(ProductDataSourceTypeEnum aiScanMode, Product product, byte[] imageData)
        {
            // Runs on a background task so the caller is not held up by uploads. ScanResult and
            // Products are read when the task runs, not when this method is called.
            Task.Factory.StartNew(() =>
            {
                // Skipped entirely when no provider is set or when the provider type is IVVI.
                if (ProductDataProvider != null && ProductDataProvider.AIProductDataType != AIProductDataType.IVVI)
                {
                    var arg = new AIProductEventArgs();
                    arg.AIScanImageBytes = imageData;
                    arg.CurrentProduct = product;
                    arg.ProductDataSourceTypeEnum = aiScanMode;
                    if (ScanResult != null)
                    {
                        arg.AIProductScanDetectResult = ScanResult.Items?.Select(t => new DetectResult
                        {
                            name = t.Barcode,
                            score = t.Score
                        })?.ToList();

                        arg.AIProductScanSearchResult = Products.Items?.Select(t => (t as ProductNodeViewModel).Product)?.ToList();
                    }

                    // The online-learning upload happens only when image bytes exist and this
                    // setting equals "0". It reads product's barcode, so product must be non-null
                    // on that path.
                    var isReport = systemSettingRepository.EqualsValue(SystemSettingKey.IsReportDataToAliyun, "0");
                    if (imageData != null && isReport)
                    {
                        var aiProcuctScanRequestModel = new AIProductScanRequestModel
                        {
                            BarCode = product.fullBarcode,
                            Buffer = imageData
                        };
                        //商品识别调用过程，上传AI商品识别数据
                        AIRecognitionServiceFactory.Create().AILearnOnline(aiProcuctScanRequestModel);
                    }

                    //是否上传数据上传至AI点击节点服务端，否上传数据到阿里云POS端服务器
                    var isUploadToWenShushiServices = systemSettingRepository.EqualsValue(SystemSettingKey.IsUploadAiClickNodeAritherWenshushiServices, "1");
                    // This upload runs whenever the type check passes, even without image data.
                    // The setting compared with "1" selects which service receives it.
                    ObjectsContainer.GetObject<IAIAssociationServices>().FreshAIClickNodeUploadData(arg, imageData, isUploadToWenShushiServices);
                }
            });
        }
    }
}
