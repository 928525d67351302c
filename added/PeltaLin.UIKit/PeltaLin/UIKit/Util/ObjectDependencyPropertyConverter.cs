using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace PeltaLin.UIKit.Util
{
    /// <summary>
    /// Converts a value given in markup (often a string) to the type of a dependency property,
    /// through the target type's TypeConverter.
    /// </summary>
    public class ObjectDependencyPropertyConverter : IValueConverter
    {
        private readonly Type _propertyType;

        public ObjectDependencyPropertyConverter(Type propertyType)
        {
            _propertyType = propertyType ?? throw new ArgumentNullException(nameof(propertyType));
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var type = targetType ?? _propertyType;
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(null, culture, value);
            }
            return System.Convert.ChangeType(value, type, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
