/*
 * Header view of the appointment shopping cart. Its meal-standard button opens a numeric keyboard
 * dialog. Only when that dialog returns true does it open a MealStandardWindow, built from the
 * entered value and the ticket of ShoppingcartViewModel.Current.
 */
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.UIKit;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment;
using PosTouch.Views.ChildViews.ShoppingcartPage;
using PosTouch.Views.ChildViews.ShoppingcartPage.MealStandard;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace PosTouch.Views.ChildViews.Appointment.ChineseFood
{
    public partial class ShoppingcartHeaderView : UserControl, IWPFView
    {
        public ShoppingcartHeaderView()
        {
            InitializeComponent();
        }

        #region IWPFView Members

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// No type check is made here, so any object, null included, becomes the DataContext.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }

        private void btnMealStandard_Click(object sender, RoutedEventArgs e)
        {

            MealStandardNumericKeyboard numericKeyboard = new MealStandardNumericKeyboard();
            Window w = FindHostWindow(this);
            if (w != null) numericKeyboard.SetOwner(w);
            else numericKeyboard.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // GetValueOrDefault turns a null DialogResult into false, so only an explicit true
            // continues.
            if (numericKeyboard.ShowDialog().GetValueOrDefault())
            {

                MealStandardWindow mealStandardWindow = new MealStandardWindow(new MealStandardViewModel(numericKeyboard.mealStandardNumeric, ShoppingcartViewModel.Current.Ticket));
                mealStandardWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Depth-first search of the visual children. It returns obj itself if it is a Window,
        /// otherwise the first Window found below it, or null. On null, the keyboard is centred on
        /// screen.
        /// </summary>
        private Window FindHostWindow(DependencyObject obj)
        {
            if (obj is Window)
            {
                return obj as Window;
            }
            else
            {
                int count = VisualTreeHelper.GetChildrenCount(obj);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    Window window = FindHostWindow(child);
                    if (window != null) return window;
                }
            }
            return null;
        }
        #endregion

    }
}
