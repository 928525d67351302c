/*
 * Adds to the generic pager a category size mode string that raises property-changed notification
 * whenever it is set.
 */
using PeltaLin.Core;
namespace PosTouch.ViewModels
{
    public class CategoryViewPager<T> : ViewPager<T>
    {
        public string categorySizeMode = null;
        public string CategorySizeMode { get { return categorySizeMode; } set { this.categorySizeMode = value; this.RaiseNotifyPropertyChanged(nameof(CategorySizeMode)); } }
    }
}
