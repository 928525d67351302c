/*
 * WPF code-behind for a user control whose DataContext is set only through ViewBinding. Its
 * CurrentPage and ViewLocator are plain properties for outside code to set, and this class never
 * reads them. When the date picker's selection changes, the handler rewrites the picker's text as
 * a year-month-day string.
 */
using PeltaLin.UIKit;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Baby;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// BabyAddView.xaml 的交互逻辑
    /// </summary>
    public partial class BabyAddView : UserControl, IWPFView
    {
        public BabyAddView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            // Any object other than a BabyAddViewModel is ignored, and the DataContext keeps its
            // previous value.
            if (viewModel is BabyAddViewModel)
            {
                this.DataContext = viewModel;
            }
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var datePicker = sender as DatePicker;
            // A cleared selection returns early, so the picker's text is left as it was.
            if (!datePicker.SelectedDate.HasValue)
                return;
            DateTime selectedDate = datePicker.SelectedDate.Value;
            // The format pads month and day to two digits and uses hyphens, so a ninth-month
            // fifth-day date reads MM as 09 and dd as 05.
            string dateString = selectedDate.ToString("yyyy-MM-dd");
            datePicker.Text = dateString;
        }
    }
}
