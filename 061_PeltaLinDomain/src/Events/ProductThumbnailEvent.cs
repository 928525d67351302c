using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 商品缩略图图片路径事件
    /// </summary>
    public class ProductThumbnailEvent : BaseEvent<ProductThumbnailEventArgs>
    {
    }

    /// <summary>
    /// 商品缩略图图片路径事件
    /// </summary>
    public class ProductThumbnailEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 商品缩略图图片路径
        /// </summary>
        public String ProductimagePath { get; set; }
    }
}
