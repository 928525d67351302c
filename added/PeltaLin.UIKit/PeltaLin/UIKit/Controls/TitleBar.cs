/*
 * Title bar whose content is the title, wiring two optional buttons found in its template.
 * OnApplyTemplate unhooks the buttons of the previous template, looks up the named parts and hooks
 * the new ones, and leaves a missing part unwired. A back click first raises the bubbling Back
 * routed event and then runs BackCommand. A close click only runs CloseCommand. A command runs
 * only when it is set and CanExecute(null) returns true, and it always gets a null parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Title strip of a page: shows its content as the title. Its back button (template part
    /// PART_BackButton) raises Back and then runs BackCommand; its close button (PART_CloseButton)
    /// runs CloseCommand.
    /// </summary>
    [TemplatePart(Name = PART_BACKBUTTON, Type = typeof(Button))]
    [TemplatePart(Name = PART_CLOSEBUTTON, Type = typeof(Button))]
    public class TitleBar : ContentControl
    {
        private const string PART_BACKBUTTON = "PART_BackButton";
        private const string PART_CLOSEBUTTON = "PART_CloseButton";

        private Button _backButton;
        private Button _closeButton;

        /// <summary>
        /// Bubbling lets any ancestor, such as the hosting page, handle Back from the title bar
        /// below it.
        /// </summary>
        public static readonly RoutedEvent BackEvent =
            EventManager.RegisterRoutedEvent("Back", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TitleBar));

        public event RoutedEventHandler Back
        {
            add { AddHandler(BackEvent, value); }
            remove { RemoveHandler(BackEvent, value); }
        }

        public static readonly DependencyProperty BackCommandProperty =
            DependencyProperty.Register("BackCommand", typeof(ICommand), typeof(TitleBar), new PropertyMetadata(null));

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        public static readonly DependencyProperty CloseCommandProperty =
            DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(TitleBar), new PropertyMetadata(null));

        public ICommand CloseCommand
        {
            get { return (ICommand)GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }

        /// <summary>The title text: the content the bar shows.</summary>
        public object Title
        {
            get { return Content; }
            set { Content = value; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Unhooks before the lookup, so a new template does not leave old buttons calling in.
            // It also keeps a re-applied template that returns the same button from subscribing
            // twice.
            if (_backButton != null)
            {
                _backButton.Click -= BackButtonClickHandler;
            }
            if (_closeButton != null)
            {
                _closeButton.Click -= CloseButtonClickHandler;
            }
            // A part that is missing or is not a Button gives null and is simply not wired.
            _backButton = GetTemplateChild(PART_BACKBUTTON) as Button;
            _closeButton = GetTemplateChild(PART_CLOSEBUTTON) as Button;
            if (_backButton != null)
            {
                _backButton.Click += BackButtonClickHandler;
            }
            if (_closeButton != null)
            {
                _closeButton.Click += CloseButtonClickHandler;
            }
        }

        private void BackButtonClickHandler(object sender, RoutedEventArgs e)
        {
            // The event goes first and the command always follows, so a Back handler that marks
            // the event handled does not stop BackCommand.
            RaiseEvent(new RoutedEventArgs(BackEvent, this));
            Execute(BackCommand);
        }

        private void CloseButtonClickHandler(object sender, RoutedEventArgs e)
        {
            Execute(CloseCommand);
        }

        /// <summary>
        /// Both commands share this check.
        /// </summary>
        private static void Execute(ICommand command)
        {
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
