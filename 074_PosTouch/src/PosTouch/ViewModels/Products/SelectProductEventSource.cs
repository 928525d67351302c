/*
 * Serializable marker of whether a product was selected via its image or its info.
 */
using System;

namespace PosTouch.ViewModels.Products
{
    [Serializable]
    public enum SelectProductEventSource
    {
        ProductImage,
        ProductInfo
    }
}
