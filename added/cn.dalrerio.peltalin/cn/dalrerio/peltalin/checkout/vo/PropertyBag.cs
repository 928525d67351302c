using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Extra named values the checkout carries with a result.
    /// </summary>
    [Serializable]
    public class PropertyBag
    {
    }
}
