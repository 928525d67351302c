using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One item of a third-party discount rule.
    /// </summary>
    [Serializable]
    public class ThirdDiscountRuleItem
    {
        public long Uid { get; set; }

        public string discountType { get; set; }

        // The goods a coupon project of a bill-pay rule covers (MeiTuanMaiDanPayment): products by
        // barcode, combo groups and categories, with the products and categories it leaves out.
        public string projectId { get; set; }

        public string productAssignRuleType { get; set; }

        public string projectType { get; set; }

        public List<NormalAssignProductDetail> normalAssignProductDetailList { get; set; }

        public List<ComboAssignProductDetail> comboAssignProductDetailList { get; set; }

        public List<CategoryAssignDetail> categoryAssignDetailList { get; set; }

        public List<string> excludeNormalProductDetailList { get; set; }

        public List<long> excludeCategoryDetailList { get; set; }
    }
}
