/*
 * Immutable quantity paired with an optional unit and formatted as text. The one-argument
 * constructor sets no unit, and ToString keeps up to three decimals, drops trailing zeros and
 * appends the unit name directly.
 */
namespace PeltaLin.Domain.Objects
{
	public class ProductNumberWithUnit
	{
		public decimal Number { get; private set; }

		public ProductUnit ProductUnit { get; private set; }

		public ProductNumberWithUnit(decimal num)
			: this(num, null)
		{
		}

		public ProductNumberWithUnit(decimal num, ProductUnit unit)
		{
			Number = num;
			ProductUnit = unit;
		}

		public override string ToString()
		{
			return ToString(ProductNumberUnitFormats.Default);
		}

		public string ToString(ProductNumberUnitFormats format)
		{
			// Example: 2.5 with unit "kg" becomes "2.5kg", and 1.23456 becomes "1.235".
			string text = Number.ToString("0.###");
			if (ProductUnit != null && !string.IsNullOrEmpty(ProductUnit.Name))
			{
				text += ProductUnit.Name;
			}
			return text;
		}
	}
}
