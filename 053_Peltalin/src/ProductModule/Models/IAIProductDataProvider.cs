/*
 * Declares an image-based product lookup with a settable AIProductDataType mode. Callers can scan
 * a Bitmap, with a rescan flag, or raw bytes with a selector, and each scan is tied to a scan
 * batch Guid. A paged product query reports recordCount.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Drawing;
using DBProduct = PeltaLin.Domain.Objects.Product;

namespace PeltaLin.ProductModule.Models
{
    public interface IAIProductDataProvider
    {
        AIProductDataType AIProductDataType { get; set; }

        AiProductTaskResult GetAIScanProducts(Bitmap bitmap,bool rescan, Guid scanBatchId);

        IEnumerable<NodeViewModel> GetProducts(ProductSelector productSeletor, int currentPageNum, int pageSize, out int recordCount);

        AIScanResult Scan(ProductSelector productSeletor, byte[] bitmap, Guid scanBatchId);
    }
}
