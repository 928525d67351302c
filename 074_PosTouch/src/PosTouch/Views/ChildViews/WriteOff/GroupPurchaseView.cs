/*
 * Constructs the write-off panel, localizes the caption and button fonts and texts, and loads the
 * close button's icon from the default image resources.
 */
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.WriteOff
{
    public partial class GroupPurchaseView : MetroUserControl
    {
        public GroupPurchaseView()
        {
            InitializeComponent();
            UpdateLocalize();
            // Must follow InitializeComponent, which creates btnClose and sets its Icon to null.
            // The close button has no Text, so this image is all it shows.
            this.btnClose.Icon = ResourceManager.GetImageWithDefaultResources("Images.Close12x12.png");
        }
        private void UpdateLocalize()
        {
            this.lblCaption.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.Text = PeltaLin.LocalizeExtensions.Localize("团购核销");
            this.btnWriteOff.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnWriteOff.Text = PeltaLin.LocalizeExtensions.Localize("核销");

        }
    }

}
