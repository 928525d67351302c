/*
 * Builds pack URIs for XAML in two ways: UriExtension localizes Key, falling back to UriString
 * when localization returns the key unchanged, and UriBinding is a Binding that serves as its own
 * converter, turning the bound value's text into a Uri. Both return null for an empty path and
 * send relative paths into the PeltaLin.Resources assembly.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace PeltaLin.WPFControls
{
    [MarkupExtensionReturnType(typeof(Uri))]
    public class UriExtension : MarkupExtension
    {
        public string UriString { get; set; }
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var filePath = LocalizeExtensions.Localize(Key);

            if (filePath == Key && !string.IsNullOrEmpty(UriString))
            {
                filePath = UriString;
            }

            if (string.IsNullOrEmpty(filePath))
                return null;

            // Relative paths are resolved into the PeltaLin.Resources assembly, and a leading
            // slash is trimmed so that "/a.png" and "a.png" give the same URI.
            if (!filePath.StartsWith("pack://application"))
            {
                filePath = "pack://application:,,,/PeltaLin.Resources;component/" + filePath.TrimStart('/');
            }

            return new Uri(filePath);
        }
    }

    public class UriBinding : Binding, IValueConverter
    {
        public UriBinding() : base()
        {
            // Each constructor installs the instance itself as converter, so a Converter assigned
            // in XAML afterwards replaces this behavior.
            Converter = this;
        }

        public UriBinding(string path) : base(path)
        {
            Converter = this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // E.g. a bound "/icons/a.png" loses its leading slash and is appended to the
            // PeltaLin.Resources component prefix.
            var filePath = value?.ToString();

            if (string.IsNullOrEmpty(filePath))
                return null;

            if (!filePath.StartsWith("pack://application"))
            {
                filePath = "pack://application:,,,/PeltaLin.Resources;component/" + filePath.TrimStart('/');
            }

            return new Uri(filePath);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Every value converts back to an empty string.
            return string.Empty;
        }
    }
}
