using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Title strip of a page: shows its content as the title and raises Back when its back
    /// button (the template part PART_BackButton) is clicked.
    /// </summary>
    [TemplatePart(Name = PART_BACKBUTTON, Type = typeof(Button))]
    public class TitleBar : ContentControl
    {
        private const string PART_BACKBUTTON = "PART_BackButton";

        private Button _backButton;

        public static readonly RoutedEvent BackEvent =
            EventManager.RegisterRoutedEvent("Back", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TitleBar));

        public event RoutedEventHandler Back
        {
            add { AddHandler(BackEvent, value); }
            remove { RemoveHandler(BackEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_backButton != null)
            {
                _backButton.Click -= BackButtonClickHandler;
            }
            _backButton = GetTemplateChild(PART_BACKBUTTON) as Button;
            if (_backButton != null)
            {
                _backButton.Click += BackButtonClickHandler;
            }
        }

        private void BackButtonClickHandler(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(BackEvent, this));
        }
    }
}
