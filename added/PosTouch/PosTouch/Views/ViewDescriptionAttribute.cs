using System;

namespace PosTouch.Views
{
    /// <summary>
    /// Names the view model a view shows (074 OrdinaryProductView). Held in no part: written from
    /// its use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewDescriptionAttribute : Attribute
    {
        public ViewDescriptionAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; private set; }
    }
}
