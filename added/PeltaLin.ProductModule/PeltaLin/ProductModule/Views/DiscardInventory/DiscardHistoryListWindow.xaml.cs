namespace PeltaLin.ProductModule.Views.DiscardInventory
{
    using System.Windows;
    using ProductModule.ViewModels.DiscardInventory;

    /// <summary>
    /// The edit window of one discard record, opened by DiscardHistoryWindow's edit button: it
    /// starts the record's edit state, and Save hands the edited lines to the record's
    /// CommitEditState (which asks for the approval and sends them).
    /// </summary>
    public partial class DiscardHistoryListWindow
    {
        private readonly DiscardHistoryItemViewModel item;

        public DiscardHistoryListWindow(DiscardHistoryItemViewModel item)
        {
            this.InitializeComponent();
            this.item = item;
            if (item != null)
                item.InitializeEditState();
            this.DataContext = item;
        }

        private void Btn_Save(object sender, RoutedEventArgs e)
        {
            if (item != null)
                item.CommitEditState();
            this.Close();
        }

        private void Btn_Cancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
