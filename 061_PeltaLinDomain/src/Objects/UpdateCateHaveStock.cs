/*
 * Serializable API request holding the list of product uids to send.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    // 调取updateCateHaveStock接口
    [Serializable]
    public class UpdateCateHaveStock: BaseApiModel
    {
        public List<long> productUids { get; set; }
    }
}
