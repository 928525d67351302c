using System.Windows.Controls;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.HotKeys
{
    /// <summary>
    /// The hot key list of HotKeysPage: the groups of HotKeysViewModel with each hot key's name and keys.
    /// </summary>
    public partial class HotKeysView : UserControl, IWPFView
    {
        public HotKeysView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is HotKeysViewModel)
            {
                DataContext = viewModel;
            }
        }
    }
}
