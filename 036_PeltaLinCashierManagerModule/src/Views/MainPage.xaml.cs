/*
 * Hosts the cashier module's page frame, an on-screen keyboard, an application version label and
 * an industry-version label. The constructor subscribes to the static
 * PosClientContext.IndustryVersionChanged event and OnClosed unsubscribes, so label refreshes last
 * only while the window is open. LoadContent gives each page the shared keyboard control, decides
 * whether the keyboard button shows, then navigates the frame. Closing before a completed login
 * exits both the Windows Forms and the WPF application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using Application = System.Windows.Application;

namespace PeltaLin.CashierManagerModule.Views
{
    public partial class MainPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MainPage" /> class.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            Title = "银豹收银系统".Localize();

            Loaded += MainPage_Loaded;
            // Removing first means this instance never holds two subscriptions to the static
            // event.
            PosClientContext.IndustryVersionChanged -= PosClientContextIndustryVersionChangedHandler;
            PosClientContext.IndustryVersionChanged += PosClientContextIndustryVersionChangedHandler;
            PeltaLinWindowStartupLocationHelper.SetLocation(this, PeltaLinWindowStartupLocation.CenterScreen);

            LoadingView.DefaultLoadingControlStyle = Application.Current.TryFindResource("Theme.LoadingControl.Style1") as Style;
        }

        private void PosClientContextIndustryVersionChangedHandler(object sender, EventArgs e)
        {
            // The label write is queued through BeginInvoke rather than assigned inside the
            // handler.
            PeltalinApplication.BeginInvoke(() =>
                                          IndustryVersionText.Content =
                                          PosClientContext.IndustryVersion.GetDescription());
        }

        /// <summary>
        /// Handles the Loaded event of the MainPage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void MainPage_Loaded(Object sender, RoutedEventArgs e)
        {
            txtVersion.Text = PosClientContext.ApplicationVersion;
            // Sets the value current at first display; later changes arrive through the event
            // handler.
            IndustryVersionText.Content = PosClientContext.IndustryVersion.GetDescription();
        }

        /// <summary>
        /// Loads the content.
        /// </summary>
        /// <param name="page">The page.</param>
        internal void LoadContent(BasePage page)
        {
            // A null page gets no keyboard, but the frame is still asked to navigate to it.
            if (page != null)
            {
                page.ScreenKeyboard = KeyboardCtrl;
            }
            // For example, a CashierLoginPage in Supermarket or Normal mode collapses the button,
            // while the same page in any other industry version shows it.
            var hideKeyboardButton =
                (PosClientContext.IndustryVersion == IndustryVersion.Supermarket || PosClientContext.IndustryVersion == IndustryVersion.Normal) &&
                page is CashierLoginPage;
            KeyboardButton.Visibility = hideKeyboardButton
                                            ? Visibility.Collapsed
                                            : Visibility.Visible;
            Frame.Navigate(page);
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // The static event would otherwise keep this closed window reachable and its handler
            // running.
            PosClientContext.IndustryVersionChanged -= PosClientContextIndustryVersionChangedHandler;
            var viewModel = DataContext as ViewModels.CashierLoginViewModel;
            // Exits only when DataContext is a CashierLoginViewModel with IsLogin false; any other
            // DataContext, or a completed login, just closes the window.
            if (viewModel != null && !viewModel.IsLogin)
            {
                System.Windows.Forms.Application.Exit();
                Application.Current.Shutdown();
            }
        }

        private void ShowKeyboardClick(object sender, RoutedEventArgs e)
        {
            // Only reveals the keyboard; this handler never hides it.
            KeyboardCtrl.Visibility = Visibility.Visible;
        }

        private void SelectIndustryVersionClick(Object sender, RoutedEventArgs e)
        {
            var eventArgs = new RequestSelectIndustryVersionEventArgs
                            {
                                OwnerWindow = Window.GetWindow(this)
                            };
            new RequestSelectIndustryVersionEvent().RaiseEvent(eventArgs);
        }
    }
}
