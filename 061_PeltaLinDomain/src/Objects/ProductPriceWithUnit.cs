/*
 * Immutable price with an optional unit and a currency mark, formatted for display. Constructors
 * chain down to the three-argument one, defaulting the unit to none and the mark to the localized
 * "¥"; ChangeUnit and the copy-style constructor build new instances instead of altering this one.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 会员价,临时调价,预设价的实体类
    /// </summary>
    public class ProductPriceWithUnit
    {
        public ProductPriceWithUnit(decimal price)
            : this(price, null)
        {
        }

        public ProductPriceWithUnit(decimal price, ProductUnit productUnit)
            : this(price, productUnit, LocalizeExtensions.Localize("¥"))
        {
        }


        /// <summary>
        /// Takes the unit and money mark from baseUnit and only the price from the argument.
        /// </summary>
        public ProductPriceWithUnit(ProductPriceWithUnit baseUnit, decimal price) : this(price, baseUnit.ProductUnit, baseUnit.MoneyFlag)
        {
        }

        public ProductPriceWithUnit(decimal price, ProductUnit productUnit, string moneyFlag)
        {
            Price = price;
            this.ProductUnit = productUnit;
            // A null mark becomes empty, so MoneyFlag is never null.
            MoneyFlag = moneyFlag ?? string.Empty;
        }

        public string MoneyFlag { get; private set; }
        public decimal Price { get; private set; }
        public ProductUnit ProductUnit { get; private set; }

        public override string ToString()
        {
            return ToString(ProductPriceWithUnitFormats.Default);
        }

        public virtual string ToString(ProductPriceWithUnitFormats format)
        {
            // Up to two decimals with trailing zeros dropped; with a named unit a slash and the
            // name follow, so mark "¥", price 12.50 and unit "kg" give "¥12.5/kg".
            var result = this.MoneyFlag + Price.ToString("0.##");
            if (ProductUnit != null && !string.IsNullOrEmpty(ProductUnit.Name))
            {
                result = result + "/" + ProductUnit.Name;
            }
            return result;
        }

        public ProductPriceWithUnit ChangeUnit(ProductUnit unit)
        {
            return new ProductPriceWithUnit(this.Price, unit, this.MoneyFlag);
        }
    }
}
