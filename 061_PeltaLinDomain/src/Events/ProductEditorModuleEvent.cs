using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 商品编辑事件
    /// </summary>
    public class ProductEditorModuleEvent : BaseEvent<ProductEditorModuleArgs>
    {
        /// <summary>
        /// Lazily created shared instance; all callers use the same object.
        /// </summary>
        private static ProductEditorModuleEvent current;

        public static ProductEditorModuleEvent Current
        {
            get
            {
                // Created only on first access.
                if (current == null)
                    current = new ProductEditorModuleEvent();
                return current;
            }
        }
    }

    /// <summary>
    /// 商品编辑事件的参数体
    /// </summary>
    public class ProductEditorModuleArgs : BaseWindowOwner
    {
        /// <summary>
        /// 商品UID
        /// </summary>
        public long productUId { get; set; }

        /// <summary>
        /// 商品实体
        /// </summary>
        public Product product { get; set; }

        /// <summary>
        /// 扫码设置界面扫描的条码字符
        /// </summary>
        public string barCode { get; set; }

        /// <summary>
        /// 扫码设置界面输入的商品名称字符
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 所属商品类别
        /// </summary>
        public long categoryUid { get; set; }

        /// <summary>
        /// 商品名称拼音
        /// </summary>
        public string pinYin { get; set; }

        /// <summary>
        /// 是否从扫码设置界面过来of
        /// </summary>
        public bool isDetails { get; set; }

        /// <summary>
        /// 界面枚举,根据枚举跳入相应界面
        /// </summary>
        public ProductFromTypeEnum productFromTypeEnum { get; set; }

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        public bool isEditEnable { get; set; }
    }
}
