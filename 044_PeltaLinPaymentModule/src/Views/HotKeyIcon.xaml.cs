/*
 * A CheckBox-derived control with one extra string dependency property, DisplayString, which
 * defaults to an empty string and can be set or bound from markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class HotKeyIcon : CheckBox
    {
        public HotKeyIcon()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty DisplayStringProperty = DependencyProperty.Register("DisplayString", typeof (string), typeof (HotKeyIcon), new PropertyMetadata(string.Empty));

        public string DisplayString
        {
            get { return (string) GetValue(DisplayStringProperty); }
            set { SetValue(DisplayStringProperty, value); }
        }
    }
}
