using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 条码猜价的请求（productguess/get，RemoteServicePaths.ProductGuessGet）。
    /// Written for ProductServices.GuessProduct: only the barcode it sends.
    /// </summary>
    [Serializable]
    public class ProductGuessRequestModel : BaseApiModel
    {
        /// <summary>条码</summary>
        public string barcode { get; set; }
    }
}
