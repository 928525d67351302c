/*
 * Wraps a WPF view so it can sit in a Windows Forms layout, passing on the page, the locator and
 * the view-model binding. Set CurrentPage and ViewLocator before calling ViewBinding. ViewBinding
 * copies them to the wrapped view, registers its areas if it is an ILayout, binds it, and then
 * hands AutoDisposable a callback for its WPF disposal.
 */
using PeltaLin.UIKit;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views
{
    public class ElementHostView : ElementHostEx, IWinFormView, IView, IDisposable
    {
        private IWPFView view;

        /// <summary>
        /// With this constructor no view is held, so ViewBinding does nothing.
        /// </summary>
        public ElementHostView()
        {
            
        }

        public ElementHostView(IWPFView view)
        {
            this.view = view;
            // If the view is not a UIElement, Child is left null.
            this.Child = view as UIElement;
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (view != null)
            {
                view.CurrentPage = CurrentPage;
                view.ViewLocator = ViewLocator;

                (view as ILayout)?.RegisterAreas();
                view.ViewBinding(viewModel);

                this.AutoDisposable(() =>
                {
                    (view as ContentControl).DisposeWPFControl();

                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                this.DisposeBindings();
                view = null;
                CurrentPage = null;
                ViewLocator = null;

                base.Dispose(disposing);
            }
            catch { }
        }

        string IWinFormView.Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
            }
        }
    }
}
