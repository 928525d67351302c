/*
 * Shows one AIProductImageGroup in a window bound directly to it; closing the window is its only
 * action.
 */
using System.Windows;
using PeltaLin.AIModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AIModule.Views.LearnViews
{
    /// <summary>
    /// Interaction logic for LearnDetailWindow.xaml
    /// </summary>
    public partial class LearnDetailWindow : WindowEx
    {

        public LearnDetailWindow(AIProductImageGroup aIProductImageGroup)
        {
            this.InitializeComponent();
            // The group itself is the DataContext, so bindings read its properties directly.
            this.DataContext = aIProductImageGroup;          
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
