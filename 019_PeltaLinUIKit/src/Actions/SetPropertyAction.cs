/*
 * When the trigger fires, writes Value into the named instance property of TargetObject, or of the
 * attached element when TargetObject is null. The property is found by reflection, including
 * non-public ones. Value is brought to the property's type through that type's TypeConverter
 * before it is set. If the target is missing, the property name is unknown or the property is
 * read-only, it writes a warning through Logger.WarnAsync and writes nothing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Actions
{
    public class SetPropertyAction : TriggerAction<FrameworkElement>
    {
        public string Property
        {
            get { return (string)GetValue(PropertyProperty); }
            set { SetValue(PropertyProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public object TargetObject
        {
            get { return (object)GetValue(TargetObjectProperty); }
            set { SetValue(TargetObjectProperty, value); }
        }

        public static readonly DependencyProperty PropertyProperty = DependencyProperty.Register("Property", typeof(string), typeof(SetPropertyAction));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(SetPropertyAction));
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register("TargetObject", typeof(object), typeof(SetPropertyAction));

        protected override void Invoke(object parameter)
        {
            // An explicit TargetObject takes priority, and AssociatedObject is the fallback, so
            // the action can change its own element without any binding.
            var targetObject = TargetObject ?? AssociatedObject;
            if (targetObject == null)
            {
                Logger.WarnAsync($"{nameof(SetPropertyAction)}.{nameof(Invoke)}:实例对象不能为空!");
                return;
            }
            
            var type = targetObject.GetType();
            var property = type.GetProperty(Property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (property == null)
            {
                Logger.WarnAsync($"{nameof(SetPropertyAction)}.{nameof(Invoke)}:在{targetObject.GetType().FullName}中未找到名字为{Property ?? ""}的属性！");
                return;
            }

            if (!property.CanWrite)
            {
                Logger.WarnAsync($"{nameof(SetPropertyAction)}.{nameof(Invoke)}:在{targetObject.GetType().FullName}中,名字为{property}的属性为不具有写入权限！");
                return;
            }

            object value = null;
            if (Value == null)
            {
                value = null;
            }
            else
            {
                var valueType = Value.GetType();
                var propertyType = property.PropertyType;
                // An exact type match is used unchanged, and conversion is tried only when the
                // types differ.
                if (valueType == propertyType)
                {
                    value = Value;
                }
                else
                {
                    try
                    {
                        // The converter is tried before plain assignability. For example, the
                        // string "True" set from XAML on a bool property goes through
                        // BooleanConverter and becomes true. An int given to an object-typed
                        // property is refused by the base TypeConverter and is then assigned
                        // as-is, because object accepts int.
                        var converter = TypeDescriptor.GetConverter(propertyType);
                        if (converter.CanConvertFrom(valueType))
                        {
                            value = converter.ConvertFrom(Value);
                        }
                        else if (propertyType.IsAssignableFrom(valueType))
                        {
                            value = Value;
                        }
                        else
                        {
                            // Neither conversion nor assignment fits here. The exception is caught
                            // just below and logged through Logger.ErrorAsync, as are errors
                            // thrown by ConvertFrom itself, such as the string "abc" for an int
                            // property.
                            throw new ArgumentException($"无法将类型{valueType.FullName}转换成{propertyType.FullName}!");
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorAsync(ex);
                    }
                }
            }
            property.SetValue(targetObject, value, null);
        }
    }
}
