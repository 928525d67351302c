/*
 * Carries a menu property change: the menu id, the property name, and the old and new values. The
 * typed getters return default(T) for null and otherwise cast.
 */
using System.Diagnostics.Contracts;

namespace PeltaLin.Domain.Objects
{
    public class MenuPropertyChangedEventArgs
    {
        /// <summary>
        /// Leaves MenuId at its default and both values null, so GetOldValue and GetNewValue return
        /// default(T).
        /// </summary>
        public MenuPropertyChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;

        }

        public MenuPropertyChangedEventArgs(MenuIds menuIds, string propertyName, object oldValue, object newValue)
        {
            MenuId = menuIds;
            PropertyName = propertyName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public MenuIds MenuId { get; private set; }
        public string PropertyName { get; private set; }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }

        /// <summary>
        /// The cast is direct, so T must match the stored runtime type. For example, a boxed int
        /// read as long throws InvalidCastException.
        /// </summary>
        public T GetNewValue<T>()
        {
            if (NewValue == null)
            {
                return default(T);
            }
            return (T)NewValue;
        }

        public T GetOldValue<T>()
        {
            if (OldValue == null)
            {
                return default(T);
            }
            return (T)OldValue;
        }
    }
}
