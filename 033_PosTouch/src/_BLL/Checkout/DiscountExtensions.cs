/*
 * Adds a generic PutProperty extension that forwards to PropertyBag.putProperty.
 */
using System;
using cn.dalrerio.peltalin.checkout.data;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Domain.Objects;

namespace PosTouch._BLL.Checkout
{
    public static class DiscountExtensions
    {
        public static void PutProperty<TValue>(this PropertyBag bag, string name, TValue value)
        {
            // 为字符串类型添加默认值
            if (value == null && typeof(TValue).FullName == typeof(String).FullName)
            {
                bag.putProperty(name, "");
                return;
            }
            bag.putProperty(name, value);
        }
    }
}
