/*
 * Carries a barcode with a product name and sell price as a plain record; nothing checks the
 * barcode or price.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SdkProductGuess
    {
        private string _barcode;
        private string _productName;
        private decimal _sellPrice;

        public string barcode
        { get { return _barcode; } set { _barcode = value; } }

        public string productName
        { get { return _productName; } set { _productName = value; } }

        /// <summary>
        /// Decimal keeps prices exact in base ten; an unset price reads as zero.
        /// </summary>
        public decimal sellPrice
        { get { return _sellPrice; } set { _sellPrice = value; } }
    }
}
