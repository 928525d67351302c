/*
 * Stores product image bytes per barcode and identityId, tagged with an operateSource. Reads list
 * all images, list them by barcode, or page them by keyword. Two further methods return a Product
 * instead of an image.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIProductImageRepository
    {
        bool Add(string barcode, string identityId, byte[] buffer, string operateSource); 
        bool Replace(string barcode, string identityId, byte[] buffer, string operateSource);
        bool RemoveAll();
        bool Remove(string identityId);
        bool RemoveMore(string identityId);
        IEnumerable<AIProductImage> GetRanges(string barcode);
        IEnumerable<AIProductImage> GetProductImage();
        /// <summary>
        /// Paged variant; recordCount reports the total number of matches, not just this page's
        /// size.
        /// </summary>
        IEnumerable<AIProductImage> GetRanges(string keyword, int pageIndex, int pageSize, out int recordCount);
        Product GetAILatelyProduct();
        Product GetLatelyAIProductImageCloud();
    }
}
