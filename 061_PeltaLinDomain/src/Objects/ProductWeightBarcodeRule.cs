/*
 * Parses weighed-product barcodes against a format string whose letters mark the positions of
 * fields. InitRule must run first: it records the total digit count and locates the product code,
 * weight, amount and price segments. TryParse then checks a scanned barcode's length and slices
 * those segments out of it. Only the product code segment is required; weight, amount and price
 * are filled in only when found and parseable.
 */
using System;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class ProductWeightBarcodeRule
    {
        public bool HasRule { get; private set; }

        private WeightBarcodePartialInfo BarcodePartialInfo { get; set; }
        private WeightBarcodePartialInfo WeightPartialInfo { get; set; }
        private WeightBarcodePartialInfo AmountPartialInfo { get; set; }
        private WeightBarcodePartialInfo PricePartialInfo { get; set; }

        public int BarcodeLength { get; private set; }

        /// <summary>
        /// 格式如ffffffWWWWWNN.NNPPPPPP
        /// </summary>
        public virtual void InitRule(string scaleBarcodeFormatString)
        {
            // Dots do not occupy a position in the scanned code. For example,
            // "ffffffWWWWWNN.NNPPPPPP" has 22 characters, so BarcodeLength is 21.
            BarcodeLength = scaleBarcodeFormatString.Replace(".", "").Length;
            BarcodePartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, new char[] { 'F', 'W' });
            // Weight is read with factor 0.001, while amount and price use 0.01.
            WeightPartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, 0.001m, new char[] { 'N' });
            AmountPartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, 0.01m, new char[] { 'E' });
            PricePartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, 0.01m, new char[] { 'P' });
            // A rule exists only when the product code segment was found at a valid index with a
            // positive length.
            HasRule = BarcodePartialInfo != null && BarcodePartialInfo.Index >= 0 && BarcodePartialInfo.Length > 0;
        }


        public virtual bool TryParse(string barcode, out BarcodeInfo barcodeInfo)
        {
            barcodeInfo = null;
            // A barcode whose length differs from BarcodeLength is rejected, even if its product
            // segment would fit.
            if (!this.HasRule ||
                string.IsNullOrEmpty(barcode) || 
                barcode.Length != BarcodeLength || 
                BarcodePartialInfo == null)
            {
                return false;
            }
            barcodeInfo = new BarcodeInfo();
            barcodeInfo.Barcode = barcode.Substring(BarcodePartialInfo.Index, BarcodePartialInfo.Length);
            barcodeInfo.BarcodeMode = BarcodeMode.WeightProductBarcode;
            decimal weightValue;
            if (WeightPartialInfo != null && WeightPartialInfo.TryParseNumber(barcode, out weightValue))
            {
                barcodeInfo.WeightOrQuantity = weightValue;
            }
            decimal amount;
            if (AmountPartialInfo != null && AmountPartialInfo.TryParseNumber(barcode, out amount))
            {
                barcodeInfo.Amount = amount;
            }
            decimal price;
            if (PricePartialInfo != null && PricePartialInfo.TryParseNumber(barcode, out price))
            {
                barcodeInfo.Price = price;
            }
            // Success depends only on the product code. Weight, amount or price that are missing
            // or fail to parse stay at whatever BarcodeInfo held by default.
            return true;
        }
    }
}
