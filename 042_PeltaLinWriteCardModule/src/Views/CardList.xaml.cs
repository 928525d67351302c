/*
 * Code-behind for a card list control; it only loads the control's markup and adds no logic.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WriteCardModule.Views
{
    public partial class CardList : UserControl
    {
        public CardList()
        {
            InitializeComponent();
        }
    }
}
