namespace PeltaLin.Domain.Events
{
    public partial class SelectedCustomerChangedEventArgs
    {
        /// <summary>
        /// Whether the member panel at the right (the member selector popup, 054 SelectCustomerPopup) is to show the
        /// new member, as the face recognition's customer display asks; false for other changes.
        /// </summary>
        public bool IsRefreshRightCustomer { get; set; }
    }
}
