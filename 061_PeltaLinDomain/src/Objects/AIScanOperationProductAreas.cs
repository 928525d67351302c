/*
 * Groups the recognition results for one scanned ticket image: all detected areas plus separate
 * sets of replaced, removed and manually added areas. It also keeps the image file, its size, and
 * two separate ticket ids, TicketUId and VticketUid. The area sets are IEnumerable, so a lazy
 * query assigned to one runs again on each enumeration.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects {
    public class AIScanOperationProductAreas {
        public long TicketUId { get; set; }
        public string filepath { get; set; }
        public string filename { get; set; }

        /// <summary>
        /// Reuses the scan log size type, so depth defaults to 3 here too.
        /// </summary>
        public AIScanOperationLogSize Size { get; set; }

        /// <summary>
        /// 所有识别的商品
        /// </summary>
        public IEnumerable<ProductImageRecognitionResponseModel> ProductAreas { get; set; }

        /// <summary>
        /// 替换过的商品
        /// </summary>
        public IEnumerable<ProductImageRecognitionResponseModel> ReplaceProductAreas { get; set; }

        /// <summary>
        /// 删除的商品
        /// </summary>
        public IEnumerable<ProductImageRecognitionResponseModel> RemoveProductAreas { get; set; }

        /// <summary>
        /// 手动添加的商品
        /// </summary>

        public IEnumerable<ProductImageRecognitionResponseModel> AddProductAreas { get; set; }

        /// <summary>
        /// 修改的那张小票同步后的vticketuid
        /// </summary>
        public long VticketUid { get; set; }
    }
}
