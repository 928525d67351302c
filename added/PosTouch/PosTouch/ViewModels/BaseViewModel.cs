using System;
using System.ComponentModel;
using PosTouch.Views;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// Base of the screens' view models: the page showing it, the locator to navigate with, and
    /// property-change notification. ItemControlKey names the item control that binds it in a list.
    /// </summary>
    [Serializable]
    public class BaseViewModel : IViewModel, IEnableItemsBinding, IDisposable
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [NonSerialized]
        private IPage currentPage;

        [NonSerialized]
        private IViewLocator viewLocator;

        public IPage CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }

        public IViewLocator ViewLocator
        {
            get { return viewLocator; }
            set { viewLocator = value; }
        }

        public string ItemControlKey { get; set; }

        public virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Drops the change subscribers and the page, so a closed screen does not keep its view model alive.
        /// </summary>
        public virtual void Dispose()
        {
            PropertyChanged = null;
            currentPage = null;
            viewLocator = null;
        }
    }

    /// <summary>
    /// Base of the view models shown on Windows Forms pages.
    /// </summary>
    [Serializable]
    public class BaseWinFormViewModel : BaseViewModel
    {
        public new IWinFormPage CurrentPage
        {
            get { return base.CurrentPage as IWinFormPage; }
            set { base.CurrentPage = value; }
        }

        /// <summary>
        /// Raises the change of propertyName; with onUiThread set, on the thread of the page's window (through its
        /// form), so Windows Forms bindings updated from a worker thread stay on the UI thread.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName, bool onUiThread)
        {
            var form = onUiThread ? CurrentPage?.CurrentForm : null;
            if (form != null && !form.IsDisposed && form.InvokeRequired)
            {
                form.BeginInvoke(new Action(() => NotifyPropertyChanged(propertyName)));
                return;
            }
            NotifyPropertyChanged(propertyName);
        }
    }

    [Serializable]
    public class BaseWinFormViewModel<TViewModel> : BaseWinFormViewModel
        where TViewModel : class
    {
        protected virtual void NotifyPropertyChanged(System.Linq.Expressions.Expression<Func<TViewModel, object>> propertySeletor)
        {
            this.NotifyPropertyChanged<TViewModel>(propertySeletor);
        }

        public virtual string GetPropertyName(System.Linq.Expressions.Expression<Func<TViewModel, object>> propertySeletor)
        {
            return propertySeletor.GetPropertyNameByExpression();
        }

        /// <summary>
        /// The same for a selector written with the view model type given (GetPropertyName&lt;T&gt;(o =&gt; o.X)).
        /// </summary>
        public string GetPropertyName<T>(System.Linq.Expressions.Expression<Func<T, object>> propertySeletor)
        {
            return propertySeletor.GetPropertyNameByExpression();
        }
    }
}
