/*
 * Sets an element's VirtualizingPanel scroll unit from its ScrollUnit property. It finds the
 * ScrollUnitProperty field by reflection and converts the value by enum name. When that field does
 * not exist, it switches CanContentScroll off instead. Field lookups are cached in a static
 * dictionary shared by all instances, and Create copies ScrollUnit into the new instance it
 * returns.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    internal class SetScrollUnitBehavior : FrameworkElementBehavior<FrameworkElement>, IBehaviorCreator
    {
        /// <summary>
        /// Keyed by the declaring type's full name plus the field name. Only successful lookups are
        /// stored, so a missing field is searched for again on every attach.
        /// </summary>
        private static Dictionary<string, System.Reflection.FieldInfo> _cache =
            new Dictionary<string, System.Reflection.FieldInfo>();

        public ScrollUnit ScrollUnit { get; set; } = ScrollUnit.Pixel;

        protected override void OnAttached()
        {
            base.OnAttached();

            var scrollUnitPropertyFieldInfo =
                GetDependencyPropertyFieldInfo(typeof(VirtualizingPanel), "ScrollUnitProperty");

            if (scrollUnitPropertyFieldInfo != null)
            {
                // The field is static, so the instance passed to GetValue is ignored.
                var scrollUnitProperty = scrollUnitPropertyFieldInfo.GetValue(AssociatedObject) as DependencyProperty;

                if (scrollUnitProperty != null)
                {
                    try
                    {
                        // The enum type comes from the element's current value. Enum.Parse maps by
                        // name, so Pixel becomes the member named Pixel in that type. A name the
                        // type lacks throws, and the exception is only logged.
                        var enumType = AssociatedObject.GetValue(scrollUnitProperty).GetType();
                        var scrollUnitValue = Enum.Parse(enumType, ScrollUnit.ToString());

                        AssociatedObject.SetValue(scrollUnitProperty, scrollUnitValue);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorAsync(ex);
                    }
                }
            }
            else
            {
                // With CanContentScroll false, the ScrollViewer scrolls physically rather than by
                // item.
                AssociatedObject.SetValue(ScrollViewer.CanContentScrollProperty, false);
            }
        }

        private System.Reflection.FieldInfo GetDependencyPropertyFieldInfo(Type type, string dependencyPropertyName)
        {
            if (string.IsNullOrEmpty(dependencyPropertyName)) return null;
            if (type == null) return null;

            var key = type.FullName + "." + dependencyPropertyName;

            if (_cache.ContainsKey(key))
            {
                return _cache[key];
            }

            var result = type
                .GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                .Where(p => p.FieldType.Equals(typeof(DependencyProperty)) && p.Name == dependencyPropertyName)
                .ToList()
                .FirstOrDefault();

            if (result != null)
            {
                _cache.Add(key, result);
            }

            return result;
        }


        Behavior IBehaviorCreator.Create()
        {
            return new SetScrollUnitBehavior { ScrollUnit = ScrollUnit };
        }
    }
}
