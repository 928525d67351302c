/*
 * Binds this user control to a ShortcutMenuViewModel, sizes the fixed-menu panel from that view
 * model's fixed-item page size, and starts syncing the pager's items in a task.
 */
using PeltaLin.ApplicationServices;
using PosTouch.ViewModels.Menus;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// Interaction logic for ShortcutMenus.xaml
    /// </summary>
    public partial class ShortcutMenus : UserControl,IWPFView
    {
        /// <summary>
        /// Width for pFixMenu. It stays 0 until a ShortcutMenuViewModel is bound, and
        /// MeasureOverride applies it on every measure pass.
        /// </summary>
        private double fixMenuWidth = 0;
        public ShortcutMenus()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        protected override Size MeasureOverride(Size constraint)
        {
            pFixMenu.Width = fixMenuWidth;
            return base.MeasureOverride(constraint);
        }

        public void ViewBinding(object viewModel)
        {

            // A null or differently typed view model leaves the DataContext and the width
            // unchanged.
            if (viewModel == null) return;
            if (viewModel is ShortcutMenuViewModel)
            {
                ShortcutMenuViewModel tempViewModel = (viewModel as ShortcutMenuViewModel);
                this.DataContext = viewModel;
                // Allows 74 units per fixed item on a page, so a PageSize of 5 gives 370.
                fixMenuWidth = 74 * tempViewModel.FixedMenuItemsPager.PageSize;
                // Queued as a task so ViewBinding returns without waiting for the sync to finish.
                System.Threading.Tasks.Task.Factory.StartNew(()=>{
                    tempViewModel.Pager.SyncExecutor.Execute(tempViewModel.Pager.AllItems);
                });
            }
           
        }
    } 
}
