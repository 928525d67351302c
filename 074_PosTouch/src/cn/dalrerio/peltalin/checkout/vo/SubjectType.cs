/*
 * Serializable subject kind; Goods is 0, the default, and Additional is 1.
 */
using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    [Serializable]
    public enum SubjectType
    {
        Goods,
        Additional
    }
}
