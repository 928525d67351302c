/*
 * Keeps a process-wide, in-memory tally of barcode corrections and uses it to suggest a default
 * replacement product. AIProductValidationRules counts each (original, replacement) pair.
 * GetAIProductReplaceValuePairs returns the replacement once a pair reaches three.
 * CleanupAIProductReplaceRecords drops records made in a different time-of-day window from now.
 * All three share the list held by the singleton Instance, while AddAIProductReplaceDetailHistory
 * only forwards a detail record to the repository.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class AIProductReplaceServices
    {
        /// <summary>
        /// One entry per (Barcode, ReplaceBarcode) pair, with its count and the time it was last
        /// counted; cleanup reassigns this field to a filtered copy.
        /// </summary>
        private List<AIProductBarcodeReplaceHistory> AIProductReplaceValuePairs = new List<AIProductBarcodeReplaceHistory>();

        private static readonly Lazy<AIProductReplaceServices> _instance = new Lazy<AIProductReplaceServices>(() => new AIProductReplaceServices());

        private AIProductReplaceServices()
        {

        }

        public static AIProductReplaceServices Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// The last window wraps past midnight, so its start is greater than its end and cleanup
        /// tests it with OR instead of AND.
        /// </summary>
        private static readonly Tuple<TimeSpan, TimeSpan>[] TimeRanges = new[]
        {
            Tuple.Create(new TimeSpan(3, 0, 0), new TimeSpan(9, 59, 59)),  // 03:00 - 09:59
            Tuple.Create(new TimeSpan(10, 0, 0), new TimeSpan(14, 59, 59)),  // 10:00 - 14:59
            Tuple.Create(new TimeSpan(15, 0, 0), new TimeSpan(20, 59, 59)),  // 15:00 - 20:59
            Tuple.Create(new TimeSpan(21, 0, 0), new TimeSpan(2, 59, 59))  // 21:00 - 02:59
        };

        /// <summary>
        /// Only the time of day is compared, so a record from an earlier day that falls in the
        /// current window is kept. Example: created at 10:30 and checked at 16:00, these fall in
        /// the second and third windows, so the record is removed.
        /// </summary>
        public void CleanupAIProductReplaceRecords()
        {
            DateTime now = DateTime.Now;
            TimeSpan currentTime = now.TimeOfDay;

            List<AIProductBarcodeReplaceHistory> toRemove = new List<AIProductBarcodeReplaceHistory>();

            foreach (AIProductBarcodeReplaceHistory item in AIProductReplaceValuePairs)
            {
                string barcode = item.Barcode;
                TimeSpan itemCreatedTime = item.CreateTime.TimeOfDay;

                bool foundRange = false;

                foreach (var range in TimeRanges)
                {
                    TimeSpan rangeStart = range.Item1;
                    TimeSpan rangeEnd = range.Item2;

                    // Example: a record created at 22:00 and checked at 01:00 passes both OR
                    // tests, so it stays.
                    if (rangeStart > rangeEnd)  // 跨日区间
                    {
                        if ((itemCreatedTime >= rangeStart || itemCreatedTime < rangeEnd) &&
                            (currentTime >= rangeStart || currentTime < rangeEnd))
                        {
                            foundRange = true;
                            break;
                        }
                    }
                    else  // 同一天的时间区间
                    {
                        if (itemCreatedTime >= rangeStart && itemCreatedTime < rangeEnd &&
                            currentTime >= rangeStart && currentTime < rangeEnd)
                        {
                            foundRange = true;
                            break;
                        }
                    }
                }

                if (!foundRange)
                {
                    toRemove.Add(item);
                    var logger = LoggerFactory.GetLogger();
                    _ = logger.DebugAsync($"[AI当餐识别]删除过期记录：{barcode}");
                }
            }
            // Removal is by original barcode, so one expired record also removes every other
            // record with that barcode, even one still in the current window.
            var barcodes = toRemove.Select(item => item.Barcode).ToList();
            AIProductReplaceValuePairs = AIProductReplaceValuePairs.Where(t => !barcodes.Contains(t.Barcode))?.ToList() ?? new List<AIProductBarcodeReplaceHistory>();
        }

        public void AddAIProductReplaceDetailHistory(AIProductReplaceDetailHistory aIProductReplaceDetailHistory)
        {
            // A null record is ignored; otherwise it goes unchanged to the repository resolved on
            // this call.
            if (aIProductReplaceDetailHistory != null)
            {
                var repository = ObjectsContainer.GetObject<IAIProductRepository>(false);
                repository.AddAIProductReplaceDetailHistory(aIProductReplaceDetailHistory);
            }
        }

        public void AIProductValidationRules(ProductImageRecognitionResponseModel recognitionResponseModel, string beforeBarCode, float beforeSocre)
        {
            string replaceBarcode = recognitionResponseModel.Product.fullBarcode;
            // Matching on both barcodes lets one original barcode keep separate counts for
            // different replacements.
            AIProductBarcodeReplaceHistory replaceModel = AIProductReplaceValuePairs.FirstOrDefault(t => t.Barcode == beforeBarCode && t.ReplaceBarcode == replaceBarcode);
            if (replaceModel == null)
            {
                AIProductReplaceValuePairs.Add(new AIProductBarcodeReplaceHistory
                {
                    Barcode = beforeBarCode,
                    ReplaceBarcode = replaceBarcode,
                    ReplaceCount = 1,
                    CreateTime = DateTime.Now
                });
            }
            else
            {
                // A repeat also moves CreateTime to now, which places the pair in the current
                // window for cleanup.
                replaceModel.ReplaceCount += 1;
                replaceModel.CreateTime = DateTime.Now;
            }
        }

        public bool GetAIProductReplaceValuePairs(string barCode, out Product product)
        {
            product = null;
            bool result = false;
            // Only pairs counted at least three times qualify, and the highest count wins. Because
            // the sort is stable, a tie goes to the pair added first; for example, counts 3 and 5
            // for one barcode pick the 5.
            var replaceModel = AIProductReplaceValuePairs.Where(t => t.Barcode == barCode && t.ReplaceCount >= 3)?.OrderByDescending(t => t.ReplaceCount)?.FirstOrDefault();

            if (replaceModel != null && !string.IsNullOrWhiteSpace(replaceModel.ReplaceBarcode))
            {
                // No suggestion is made when the replacement barcode is itself an original barcode
                // in any record.
                bool hasInReplaceBarCode = AIProductReplaceValuePairs.Any(t => t.Barcode == replaceModel.ReplaceBarcode);
                if (!hasInReplaceBarCode)
                {
                    var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                    var products = productRepository.GetProductByFullBarcode(replaceModel.ReplaceBarcode);
                    // True only when the repository finds a product for the replacement barcode;
                    // the first one found is returned through product.
                    if (products != null && products.Count() > 0)
                    {
                        result = true;
                        product = products.FirstOrDefault();

                        var logger = LoggerFactory.GetLogger();
                        _ = logger.DebugAsync($"[AI当餐识别]条码默认替换：{barCode}→{product.fullBarcode}");
                    }
                }
            }
            return result;
        }
    }
}
