/*
 * Publishes the outcome of an AI product scan on the BaseEvent channel. The args carry the scanned
 * image bytes, the recognition results, the products matched by search, the current product and
 * the data source it came from.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class AIProductEvent : BaseEvent<AIProductEventArgs>
    {

    }
    public class AIProductEventArgs
    {
        /// <summary>
        /// 统一智能商品类
        /// </summary>
        public Product CurrentProduct { get; set; }

        /// <summary>
        /// 商品来源枚举值
        /// </summary>
        public ProductDataSourceTypeEnum ProductDataSourceTypeEnum { get; set; }

        /// <summary>
        /// 智能图片
        /// </summary>
        public byte[] AIScanImageBytes { get; set; }

        /// <summary>
        /// 推理结果
        /// </summary>
        public List<DetectResult> AIProductScanDetectResult { get; set; }

        /// <summary>
        /// 检索结果
        /// </summary>
        public List<Product> AIProductScanSearchResult { get; set; }
    }
}
