/*
 * A WPF view whose binding makes the given object its DataContext, so the XAML bindings resolve
 * against it. There is no type or null check, so any object is accepted, including null.
 */
using System.Windows.Controls;
using System.Windows;


namespace PosTouch.Views.ChildViews.SytemSettings
{
    /// <summary>
    /// Interaction logic for ShortcutMenuEditor.xaml
    /// </summary>
    public partial class ShortcutMenuEditor : IWPFView
    {
        public ShortcutMenuEditor()
        {
            InitializeComponent();
        }


        #region IWPFView 成员


        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        #endregion 

        #region IView 成员

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }

        #endregion
    }
}
