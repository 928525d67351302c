/*
 * Wraps a FreshAiProductSeletor so that fresh-scale image recognition results can be shown through
 * this search selector's own Products pager. Recognize and InvalidateScanResult pass straight
 * through to the inner selector. ApplyScanResult copies the inner pager's items across only when
 * the inner selector accepts the result. Clear empties both lists. The AIProductDataType setter
 * pushes its value into the inner data provider, so it expects both the inner selector and its
 * provider to be present.
 */
using System.Drawing.Imaging;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.Models;

namespace PeltaLin.ProductModule.ViewModels
{
    public class AISearchProductSelector : SearchProductSelector
    {
        private AIProductDataType aiProductDataType;

        public FreshAiProductSeletor FreshAiProductSeletor;

        public AIProductDataType AIProductDataType
        {
            get { return aiProductDataType; }
            set
            {
                aiProductDataType = value;
                // Forwarding keeps the provider's scans and page loads on the same data type as
                // this selector. It throws if the public field has been set to null.
                FreshAiProductSeletor.ProductDataProvider.AIProductDataType = aiProductDataType;
            }
        }

        public AISearchProductSelector()
        {
            FreshAiProductSeletor = new FreshAiProductSeletor()
            {
                ProductDataProvider = new AIProductDataProvider()
            };
        }

        /// <summary>
        /// 生鲜秤识别
        /// </summary>
        public AIScanResult Recognize(System.Drawing.Bitmap bitmap)
        {
            // Returns null when the inner selector has been removed, as well as when the bitmap is
            // null.
            return FreshAiProductSeletor?.Recognize(bitmap);
        }

        /// <summary>
        /// AI识别结果应用到UI
        /// </summary>
        /// <param name="scanResult"></param>
        public void ApplyScanResult(AIScanResult scanResult)
        {
            // A false return means the result was null or belongs to a superseded scan, so the
            // displayed list is left as it was.
            if (FreshAiProductSeletor == null || !FreshAiProductSeletor.ApplyScanResult(scanResult))
            {
                return;
            }

            Products.Items = FreshAiProductSeletor.Products.Items;
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // Nothing is reset unless both the inner list and the displayed list have items, and
            // the keyword is cleared only in that case too.
            if (FreshAiProductSeletor?.Products?.Items?.Count > 0)
            {
                if (Products.Items?.Count > 0)
                {
                    FreshAiProductSeletor.Products.Items.Clear();
                    Products.Items = null;
                    Keyword = null;
                }
            }
        }

        public void InvalidateScanResult()
        {
            FreshAiProductSeletor?.InvalidateScanResult();
        }
    }
}
