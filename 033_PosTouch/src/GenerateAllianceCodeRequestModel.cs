/*
 * Request and response for generating alliance codes from a commission record. The request sends
 * only commissionUid and has no constructor that fills in credentials. The response returns the
 * coupon template, the list of codes and an isCodeEmpty flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class GenerateAllianceCodeRequestModel : BaseApiModel
    {
        /// <summary>
        /// 收取佣金记录唯营销录Uid
        /// </summary>
        public long commissionUid { get; set; }
    }

    [Serializable]
    class GenerateAllianceCodeResponseModel : NewJsonResult
    {
        public GenerateAllianceCodeResult data { get; set; }
    }

    [Serializable]
    class GenerateAllianceCodeResult
    {
        public string couponTemplate { get; set; }
        public List<string> promotionCouponCodeList { get; set; }
        public bool isCodeEmpty { get; set; }
    }
}
