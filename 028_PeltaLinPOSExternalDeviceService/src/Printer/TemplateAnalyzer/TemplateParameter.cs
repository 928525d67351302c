/*
 * Shapes a product nutrient table as three column titles plus a list of rows. Each row holds a
 * name, a quantity and an NRV value, all as strings. Rows stays null until it is set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 产品营养表结构
    /// </summary>
    public class ProductNutrientTable
    {
        public string NameTitle { get; set; }

        public string QuantityTitle { get; set; }

        public string NvrTitle { get; set; }

        public List<ProductNutrientRow> Rows { get; set; }
    }

    public class ProductNutrientRow
    {
        public string Name { get; set; }

        public string Quantity { get; set; }

        public string NrvValue { get; set; }
    }
}
