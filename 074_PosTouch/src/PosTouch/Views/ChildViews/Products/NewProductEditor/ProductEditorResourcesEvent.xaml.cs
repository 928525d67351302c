/*
 * Event handler for a resource dictionary. Clicking a DateTimePickerTextBox opens a day picker
 * owned by that box's window, and a chosen date replaces the box's value.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.Products.NewProductEditor
{
    /// <summary>
    /// ProductEditorResources.xaml 的交互逻辑
    /// </summary>

    public partial class ProductEditorResourcesEvent : ResourceDictionary
    {
        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            var item = sender as DateTimePickerTextBox;
            if (item == null) return;
            // The year range is built from the current year minus 2 and the current year plus 3;
            // all months are allowed.
            DateTime? data = SelectDateTimeService.SelectDay(item.DateTime,DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null), DateTimeRange.Month.All, null, Window.GetWindow(item), "Theme.DateTimePickerWindow.SelectDayStyle1", null);
            
            // A null result leaves the box's existing value untouched.
            if (data != null)
            {
                item.DateTime = data.Value;
            }


        }

    }
}
