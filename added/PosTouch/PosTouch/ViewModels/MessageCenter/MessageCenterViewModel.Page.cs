using PosTouch.Views;

namespace PosTouch.ViewModels.MessageCenter
{
    public partial class MessageCenterViewModel
    {
        /// <summary>The page the message centre is shown on (its menu opens over it).</summary>
        public IWinFormPage CurrentPage { get; set; }
    }
}
