/*
 * Shows a value held in an observable wrapper inside a WPF presenter. When the presenter's data
 * context becomes an ItemWapper, its Content and Visibility are bound to the wrapper's DataContext
 * property, and Visibility goes through VisibilityConverter.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using PeltaLin.Core;
using System.Windows.Data;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class ItemWapper : Bindable
    {
        private object dataContext;

        public object DataContext
        {
            get { return dataContext; }
            set { dataContext = value;
                   // This name must match the "DataContext" binding path used by the presenter, or
                   // bound presenters won't refresh.
                   RaiseNotifyPropertyChanged("DataContext");
            }
        }
    }


    class ItemWapperPresenter : ContentPresenter
    {


        public ItemWapperPresenter()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ItemWapperPresenter_DataContextChanged);
        }

        /// <summary>
        /// This is read only when a binding is created, so set it before the data context changes.
        /// </summary>
        public IValueConverter VisibilityConverter
        {
            get;

            set;
        }

        private void ItemWapperPresenter_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ItemWapper wapper = e.NewValue as ItemWapper;
            // A non-wrapper data context leaves any earlier bindings in place.
            if (wapper != null)
            {
                BindingOperations.SetBinding(this, ContentPresenter.ContentProperty, new Binding() { Source = wapper, Path = new PropertyPath("DataContext") });
                BindingOperations.SetBinding(this, ContentPresenter.VisibilityProperty, new Binding() { Source = wapper, Path = new PropertyPath("DataContext"), Converter = VisibilityConverter });
            }

        }


    }
}
