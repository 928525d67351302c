/*
 * Serializable link between a product and one nutrient. It carries quantity, unit name, optional
 * reference rate, level and decimal settings. It can hold the full `Nutrient` object alongside its
 * uid, and nothing here keeps the two in step.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    public class ProductNutrient
    {
        public long Uid { get; set; }

        public long UserId { get; set; }

        public long ProductUid { get; set; }

        public long NutrientUid { get; set; }

        public decimal Quantity { get; set; }

        public string PerUnitName { get; set; }

        public decimal? NrvRate { get; set; }

        public string NutrientName { get; set; }

        public int Level { get; set; }

        public decimal? StandardQuantity { get; set; }

        public decimal? DecimalPlace { get; set; }

        public Nutrient Nutrient { get; set; }

        public decimal CurrentQuantity { get; set; }
    }
}
