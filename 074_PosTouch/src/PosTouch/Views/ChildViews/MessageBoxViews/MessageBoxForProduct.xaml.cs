/*
 * A modal window that lists products, each with a name and a barcode, under a caption and the
 * account's version string. The static ShowDialog method creates the window, fills its three
 * dependency properties and shows it. Because the window is its own DataContext, the XAML binds
 * straight to Caption, Version and LstMessages. A button click handler closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.MessageBoxViews
{
    public partial class MessageBoxForProductWindow : Window
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(string), typeof(MessageBoxForProductWindow),
            new PropertyMetadata(string.Empty, null));

        public static readonly DependencyProperty VersionProperty = DependencyProperty.Register(
            "Version", typeof(string), typeof(MessageBoxForProductWindow),
            new PropertyMetadata(string.Empty, null));

        /// <summary>
        /// A window that never sets LstMessages gets this default list, and all such windows share
        /// that one list object; ShowDialog always assigns one.
        /// </summary>
        public static readonly DependencyProperty LstMessagesProperty = DependencyProperty.Register(
            "LstMessages", typeof(List<MessageBoxForProduct>), typeof(MessageBoxForProductWindow),
            new PropertyMetadata(new List<MessageBoxForProduct>(), null));
        
        public MessageBoxForProductWindow()
        {
            InitializeComponent();
            // Makes the window itself the binding source, so XAML bindings to Caption, Version and
            // LstMessages find these properties.
            DataContext = this;
        }

        /// <summary>
        /// Creates the window, sets the list, the caption and the version from
        /// SecurityContext.Account, then returns the result of ShowDialogEx.
        /// </summary>
        public static bool? ShowDialog(string title, List<MessageBoxForProduct> Messages)
        {
            var vm = new MessageBoxForProductWindow
            {
                LstMessages = Messages,
                Caption = title,
                Version = SecurityContext.Account.Version
            };

            return vm.ShowDialogEx();
        }

        /// <summary>
        /// Closes the window from the button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
        public string Version
        {
            get { return (string)GetValue(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }
        public List<MessageBoxForProduct> LstMessages
        {
            get { return (List<MessageBoxForProduct>)GetValue(LstMessagesProperty); }
            set { SetValue(LstMessagesProperty, value); }
        }
    }

    /// <summary>
    /// One row of the list, carrying a product's name and barcode as plain strings.
    /// </summary>
    public class MessageBoxForProduct
    {
        public string name { get; set; }
        public string barcode { get; set; }
    }
}
