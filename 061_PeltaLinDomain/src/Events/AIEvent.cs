/*
 * Declares the AI product-recognition event and its argument object. The argument holds the
 * scanned product, a list of similar products, a captured snapshot, the page to open and two mode
 * flags. The event is reached through Current, which builds one instance on first use and hands
 * back that same instance afterwards.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.Domain.Events
{
    public class AIEvent : BaseEvent<AIEventArgs>
    {
        /// <summary>
        /// Holds the shared instance; it stays null until Current is first read.
        /// </summary>
        private static AIEvent current;

        public static AIEvent Current
        {
            get
            {
                if (current == null)
                    current = new AIEvent();
                return current;
            }
        }
    }

    public class AIEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// AI训练V3
        /// </summary>
        public bool AIStudyV3 { get; set; }

        /// <summary>
        /// 是否是生鲜超市模式
        /// </summary>
        public bool IsUseFreshMarketStoreMode { get; set; }
        /// <summary>
        /// 扫描的商品实体
        /// </summary>
        public Product CurrentProduct { get; set; }

        /// <summary>
        /// 相似商品集合
        /// </summary>
        public IEnumerable<Product> SimilarProductList { get; set; }
        /// <summary>
        /// 采集的快照
        /// </summary>
        public Image CaptureBitmap { get; set; }
        /// <summary>
        /// 页面类型
        /// </summary>
        public OpenPageEnum OpenPageEnum { get; set; }
    }
}
