using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;



namespace PeltaLin.UIKit.Converters
{
    ///<exclude/>
    public class SpaceOccupyItemsSourceConverter : IMultiValueConverter
    {

        /// <summary>
        /// Converts the ItemsSource of an ItemsControl to an ArrayList
        /// This ArrayList will also contain space occupying list items
        /// </summary>
        /// <param name="values">This will hold an array of objects
        /// This array will contain the ItemsSource and the number of columns
        /// as its items</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (values == null || values.Length == 0)
                return null;

            if (values != null && values.Length >= 2 && values[1] is int && values[0] is IList)
            {

                IList itemsSource = (IList)values[0];

                // Get the number of columns
                int columns = (int)values[1];
                // Padding count to reach the next multiple of columns. For example, 10 items in 4
                // columns gives 4 - 2 = 2 nulls, for 12 cells.
                int k = columns == 0 ? 0 : columns - (itemsSource.Count % columns);
                // An exact multiple gives k equal to columns. For example, 8 items in 4 columns
                // would add a whole empty row, so the padding is dropped.
                if (k == columns)
                    k = 0;

                // The result is always a new list, so the bound source is never changed by the
                // padding.
                ArrayList arrayList = new ArrayList();

                // Add actual items
                arrayList.AddRange(itemsSource);

                // Add space occupying items
                for (int i = 0; i < k; i++)
                {
                    // Null entries take up grid cells without standing for any real item.
                    arrayList.Add(null);
                }

                return arrayList;
            }

            // Input that is not a list with an int column count passes through unchanged.
            return values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
