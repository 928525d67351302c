using System;

namespace PeltaLin.Domain.Objects
{
    //销售员指定类型
    [Serializable]
    public enum SaleGuiderType
    {
        /// <summary>
        /// RANDOM = 0, so an unset field means no designated guide.
        /// </summary>
        RANDOM = 0,

        DESIGNATED = 1
    }
}
