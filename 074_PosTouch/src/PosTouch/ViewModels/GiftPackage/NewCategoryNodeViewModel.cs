/*
 * Selector node for adding a product category. Selecting it runs AddCategory, which shows
 * frmAddNewCategory as a modal dialog. A Retry result sends the user to the category page of the
 * management site. Any other result reloads the selector's category list.
 */
using System.Windows;

using PeltaLin;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using System.Windows.Forms;
using System.Diagnostics;

namespace PosTouch.ViewModels.GiftPackage
{
    public class NewCategoryNodeViewModel : GiftPlatterNodeViewModel
    {
        public NewCategoryNodeViewModel(GiftPlatterSelectorViewModel parentViewModel)
            : base("新增分类".Localize(), parentViewModel)
        {  }

        public override bool IsCategory
        {
            get { return false; }
        }

        public static NewCategoryNodeViewModel GetCreateCategory(GiftPlatterSelectorViewModel parentViewModel)
        {
            return new NewCategoryNodeViewModel(parentViewModel);
        }

        void gotoAddCategroy()
        {
            string url = RemoteServicePaths.ManageSiteUrl;
            try
            {
                // Tries to open the category page with the system's default handler for the URL.
                // If starting the process throws, the address is copied to the clipboard and a
                // message asks the user to open it in a browser.
                Process.Start(url + "/Product/Category");
            }
            catch
            {
                System.Windows.Forms.Clipboard.SetText(url + "/Product/Category");
                AppMessageBox.Show("● 地址已经复制到剪切板，马上打开浏览器登录云端后台新增商品分类吧！".Localize(), FormStartPosition.CenterScreen, (Form)null);
            }
        }

        private void AddCategory()
        {
            DialogResult dr = DialogResult.None;
            using (frmAddNewCategory frm = new frmAddNewCategory())
            {
                // Only the SuitingRetailApp and Catering industry versions preset the dialog's
                // category type, taken from the selector's current big category. The
                // null-conditional chain leaves it null when the selector or its BigCategory is
                // missing.
                if (PosClientContext.IndustryVersion == IndustryVersion.SuitingRetailApp || PosClientContext.IndustryVersion == IndustryVersion.Catering)
                    frm.categoryType = SelectorViewModel?.BigCategory?.CurrentBigCategory;
                dr = frm.ShowDialogEx();
            }

            // Retry means the category should be created on the website instead, so the category
            // list is not refreshed in that case.
            if (dr == DialogResult.Retry)
            {
                gotoAddCategroy();
            }
            else
            {
                SelectorViewModel.Categorys.Refresh(false);
            }
        }

        public override PeltaLin.Core.IViewCommand SelectCommand
        {
            get
            {
                // A new ActionCommand is built each time this property is read.
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    AddCategory(); ;
                });
            }
        }
    }
}
