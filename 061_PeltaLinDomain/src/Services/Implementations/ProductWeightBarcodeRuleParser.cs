/*
 * Decodes scale-printed weight barcodes whose layout is given by a format string of letter
 * positions. InitBarcodeRule stores the rule and runs InitRule, which splits the format into flag,
 * product-code, weight, amount and price parts, sets decimal precisions, and reads the checksum
 * and piece-format settings. TryParse checks the length, the optional check digit and the flag,
 * extracts the product code and finds products by it. It then fills quantity, amount and price
 * from their parts, with extra scaling for counted categories.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System.Text.RegularExpressions;
using PeltaLin.Core.Json;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ProductWeightBarcodeRuleParser : IBarcodeRuleParser
    {
        /// <summary>
        /// Each part is null until InitRule builds it, and FlagPartialInfo is set only when
        /// identification codes are switched on.
        /// </summary>
        private WeightBarcodePartialInfo FlagPartialInfo { get; set; }
        private WeightBarcodePartialInfo BarcodePartialInfo { get; set; }
        private WeightBarcodePartialInfo WeightPartialInfo { get; set; }
        private WeightBarcodePartialInfo AmountPartialInfo { get; set; }
        private WeightBarcodePartialInfo PricePartialInfo { get; set; }

        private BarcodeRule BarcodeRule { get; set; }
        /// <summary>
        /// True only when the product-code part has a non-negative index and a positive length;
        /// otherwise TryParse declines every scan.
        /// </summary>
        public bool HasRule { get; private set; } = false;
        public bool VerifyWeightBarcode { get; private set; } = false;


        public int BarcodeLength { get; private set; }
        /// <summary>
        /// PieceFormat      01000   00001  暂时只支持这两种
        /// </summary>
        private string  PieceFormat { get; set; }
        

        /// <summary>
        /// 设置规则长度
        /// </summary>
        /// <param name="scaleBarcodeFormatString"></param>
        public virtual void InitRule(string scaleBarcodeFormatString)
        {
            // Dots in the format are not counted, so "FF.WWW" gives 5, and TryParse accepts only
            // scans of exactly that length.
            BarcodeLength = scaleBarcodeFormatString.Replace(".","").Length;
            //标识区、商品编号、数量、金额、价格、校验码
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            var value = userConfigRepository.GetValue(UserConfigKeys.IsOpenIdentificationCode, false);
            // With a setting like "1-21,22", the text after "1-" is split on commas into
            // ["21","22"], and the 'F' positions become a flag part checked against that list.
            // Only the 'W' positions then form the product code. Otherwise 'F' and 'W' positions
            // are passed together for the product code.
            if (value.StartsWith("1-") && value.Length > 2)
            {
                var identificationStr = value.Substring(2);
                var identificationArray = identificationStr.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                FlagPartialInfo = WeightBarcodePartialInfo.ParseFlagPartial(scaleBarcodeFormatString, identificationArray, 'F');
                BarcodePartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, 'W');
            }
            else
            {
                BarcodePartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, 'F', 'W');
            }
            var weightPrecision = 0.001m;
            var amountPrecision = 0.01m;
            // Accuracy is a digit count turned into a step, so 3 gives 1/10^3 = 0.001. Without it,
            // weight uses 0.001 while amount and price use 0.01.
            if (BarcodeRule.WeightAccuracy != null)
                weightPrecision = decimal.One/(decimal) Math.Pow(10, BarcodeRule.WeightAccuracy.GetValueOrDefault());
            if (BarcodeRule.AmountAccuracy != null)
                amountPrecision = decimal.One/(decimal) Math.Pow(10, BarcodeRule.AmountAccuracy.GetValueOrDefault());
            WeightPartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, weightPrecision, 'N');
            AmountPartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, amountPrecision, 'E');
            PricePartialInfo = WeightBarcodePartialInfo.ParsePartial(scaleBarcodeFormatString, amountPrecision, 'P');

            HasRule = BarcodePartialInfo != null && BarcodePartialInfo.Index >= 0 && BarcodePartialInfo.Length > 0;
            VerifyWeightBarcode = userConfigRepository.EqualsValue(UserConfigKeys.ProductWeightBarcodeVerify, "1");

            // PieceFormat changes only when this setting is non-empty. JSON with a non-empty
            // PieceFormat sets it, unparseable JSON clears it to null, and in any other case the
            // previous value remains.
            var productExtScaleSettingValue = userConfigRepository.GetValue(UserConfigKeys.ProductExtScaleSetting, false);
            if (!string.IsNullOrEmpty(productExtScaleSettingValue))
            {
                try
                {
                    var productExtScaleSetting = productExtScaleSettingValue.ToObject<ProductExtScaleSetting>();

                    if (!string.IsNullOrEmpty(productExtScaleSetting?.PieceFormat))
                    {
                        PieceFormat = productExtScaleSetting?.PieceFormat;
                    }
                }
                catch (Exception)
                {
                    PieceFormat = null;
                }
            }
           
        }

        /// <summary>
        /// BarcodeRule must be assigned before InitRule runs, because InitRule reads its
        /// accuracies, so call this method before TryParse.
        /// </summary>
        public void InitBarcodeRule(BarcodeRule barcodeRule)
        {
            this.BarcodeRule = barcodeRule;
            this.InitRule(this.BarcodeRule.BarcodeRuleText);
        }

        public virtual bool TryParse(string barcode, SearchProductOptionsByKeyword searchProductOptions, out BarcodeInfo barcodeInfo)
        {
            barcodeInfo = null;
            // Rejects a missing rule, an empty scan, or any scan whose length differs from
            // BarcodeLength.
            if (!HasRule || string.IsNullOrEmpty(barcode) || barcode.Length != BarcodeLength || BarcodePartialInfo == null)
                return false;
            if (VerifyWeightBarcode && !CheckVerifyBarcode(barcode)) return false;




            string identificationCode = null;

            
            
            if (FlagPartialInfo != null) //存在识别区
            {
                // When a flag part exists, the scan must pass CheckFlag, which also yields the
                // code stored in barcodeInfo.Flag.
                if (!FlagPartialInfo.CheckFlag(barcode, out identificationCode)) return false;
            }

            //解析条码
            if (!BarcodePartialInfo.TrySubstring(barcode, out string pBarcode)) return false;

            var productRepo = ObjectsContainer.GetObject<IProductRepository>();
            var products = productRepo.GetProductByBarcodeForRule(pBarcode);
            if (products == null || !products.Any()) return false;

            barcodeInfo = new BarcodeInfo();
            barcodeInfo.Barcode = pBarcode;
            barcodeInfo.Flag = identificationCode;
            barcodeInfo.BarcodeMode = BarcodeMode.WeightProductBarcode;
            // The predicate selects only products whose fullBarcode equals the extracted code.
            // Barcode holds that code and InputBarcodeText holds the full scan.
            barcodeInfo.SetBarcodeMapProducts(products, p => p.fullBarcode == pBarcode);

            barcodeInfo.InputBarcodeText = barcode;

            //如果有克数部分，把克数得出来
            if (WeightPartialInfo != null && WeightPartialInfo.TryParseNumber(barcode, out decimal weight))
            {
                //电子秤克位标识的精度不固定，但加工后的store.weight是标准单位，为 0.001
                //不然就会出现价重商品计算问题（精确到如 0.001）
                var cateRepo = ObjectsContainer.GetObject<ICateRepository>();

                // The category comes from the first matched product; if no category is found, the
                // weight stays as parsed.
                var cate = cateRepo.GetCateByProductUId(products.FirstOrDefault()?.uId ?? 0L);
                if (cate?.isCounting == 1)
                {
                    // For counted categories the precision scaling is undone: a parsed 0.005 with
                    // precision 0.001 becomes 5, and 2.5 becomes 2500.
                    weight = weight / WeightPartialInfo.Precision;

                    if (string.IsNullOrEmpty(PieceFormat))
                    {
                        // With no PieceFormat the value is first tried in thousandths: 2500
                        // becomes 2.5 and is kept, while 5 becomes 0.005, which is below 1 and is
                        // restored to 5.
                        weight = weight / 1000;
                        if (weight<1)
                        {
                            //说明原始值直接是标准企业单位
                            weight = weight * 1000;
                        }
                    }
                    else
                    {
                        // "01000" divides by 1000 and "00001" keeps the count; any other format
                        // leaves the value unchanged.
                        switch (PieceFormat)
                        {
                            case "01000":
                                weight = weight / 1000;
                                break;
                            case "00001":
                                break;
                        }
                    }

                }

                barcodeInfo.WeightOrQuantity = weight;
            }
            if (AmountPartialInfo != null && AmountPartialInfo.TryParseNumber(barcode, out decimal amount))
            {
                barcodeInfo.Amount = amount;
            }
            if (PricePartialInfo != null && PricePartialInfo.TryParseNumber(barcode, out decimal price))
            {
                barcodeInfo.Price = price;
            }

            var logger = LoggerFactory.GetLogger();
            logger.Info($"TryParse-WeightOrQuantity：{barcodeInfo.WeightOrQuantity}，Amount：{barcodeInfo.Amount}，Price：{barcodeInfo.Price}，Barcode：{barcode}，pBarcode：{pBarcode}");
            return true;
        }

        /// <summary>
        /// 权重条码校验 纯数字条码
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        private bool CheckVerifyBarcode(string barcode)
        {
            // Dots are removed, and any non-digit character rejects the code before the checksum
            // is computed.
            var barcode2 = barcode.Replace(".","");

            if (!Regex.IsMatch(barcode2, "^[0-9]+$"))
                return false;

            // Weights start at the digit left of the check digit and alternate 3, 1. For "123457":
            // 5*3+4+3*3+2+1*3 = 33, and 33+7 = 40 ends in 0, so the code passes.
            int total = 0, index=1;

            var key2 = int.Parse(barcode2[barcode2.Length - 1].ToString());

            for (var i = barcode2.Length - 2; i >= 0; i-- )
            {
                
                if (index % 2 == 1)
                    total += int.Parse(barcode2[i].ToString()) * 3;
                else
                {
                    total += int.Parse(barcode2[i].ToString());
                }
                index++;
            }

            if ((total + key2)% 10 != 0)
            {
                var logger = LoggerFactory.GetLogger();
                logger.InfoAsync($"ProductWeightBarcodeRule条码校验失败：{barcode}");
                return false;
            }
           
            return true;
        }
    }
}
