/*
 * Turns a sequence of nullable statuses into a list of display strings for an item source. Each
 * element goes through the base Convert, so a null entry becomes the all-statuses text. A value
 * that is not such a sequence yields null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ExpressServiceManageModule.Views
{
    public class OrderAddressStatusItemsConverter : OrderAddressStatusConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var lst = value as IEnumerable<OrderAddressStatus?>;
            if (lst == null)
                return null;

            List<string> ls = new List<string>();
            foreach (var item in lst)
            {
                ls.Add(base.Convert(item, targetType, parameter, culture) as string);
            }

            return ls;
        }
    }
}
