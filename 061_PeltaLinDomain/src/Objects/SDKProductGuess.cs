/*
 * Guesses a product from its barcode. SdkProductGuessRequestModel sends a barcode, and
 * SdkProductGuessResponseModel returns an SdkProductGuess holding the barcode, the product name
 * and the sell price. Those properties are plain get/set wrappers over private fields.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// SDK条码猜价实体类
    /// </summary>
    [Serializable]
    public class SdkProductGuess
    {
        private String _barcode;
        private String _productName;
        private decimal _sellPrice;

        /// <summary>
        /// 条码
        /// </summary>
        public String barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }
        /// <summary>
        /// 商品名
        /// </summary>
        public String productName
        {
            get { return _productName; }
            set { _productName = value; }
        }
        /// <summary>
        /// 销售价
        /// </summary>
        public decimal sellPrice
        {
            get { return _sellPrice; }
            set { _sellPrice = value; }
        }
    }


    [Serializable]
    public class SdkProductGuessRequestModel : BaseApiModel
    {
        public string barcode { set; get; }
 
    }


    [Serializable]
    public class SdkProductGuessResponseModel : ApiResult
    {
        /// <summary>
        /// The guess is carried under sdkProductGuess rather than under a property named data.
        /// </summary>
        public SdkProductGuess sdkProductGuess { set; get; }

    }

}
