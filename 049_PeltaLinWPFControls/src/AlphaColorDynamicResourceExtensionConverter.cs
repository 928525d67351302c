using System;
using System.ComponentModel;
using System.Reflection;
using System.Security;
using System.Windows;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// A type converter for AlphaColorDynamicResourceExtension
    /// </summary>
    public class AlphaColorDynamicResourceExtensionConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type.
        /// </summary>
        /// <returns>
        /// true if this converter can perform the specified conversion; otherwise, false.
        /// </returns>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="destinationType">A <see cref="T:System.Type"/> that represents the type you wish to convert to.</param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor is the only extra target; it lets XAML serialization write the
            // extension back out as a constructor call with arguments.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the converted value.
        /// </returns>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param><param name="value">The <see cref="T:System.Object"/> to convert.</param><param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param><exception cref="T:System.ArgumentNullException">The <paramref name="value"/> parameter is null.</exception><exception cref="T:System.ArgumentException">The <paramref name="value"/> parameter is not a valid type for this converter.</exception>
        [SecurityCritical]
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A null value throws ArgumentNullException and any type other than
            // AlphaColorDynamicResourceExtension throws ArgumentException. Other target types go
            // to the base converter.
            if (destinationType == typeof(InstanceDescriptor))
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                var alphaColor = value as AlphaColorDynamicResourceExtension;
                if (alphaColor == null)
                {
                    throw new ArgumentException();
                }
                // Arguments are passed as Alpha then ResourceKey, the order of the alpha and
                // resourceKey ConstructorArgument names on the extension.
                return new InstanceDescriptor(typeof(AlphaColorDynamicResourceExtension).GetConstructor(new Type[]
				{
					typeof(byte), typeof(string)}), new object[]
				{
                    alphaColor.Alpha,
					alphaColor.ResourceKey
				});
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
