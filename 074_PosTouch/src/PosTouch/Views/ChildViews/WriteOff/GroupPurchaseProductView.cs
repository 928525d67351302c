/*
 * Builds the product row's controls, then replaces the designer fonts and the name placeholder
 * with localized ones. The font family name also goes through Localize.
 */
using FenreLor.Controls;
using System.Drawing;
using System.Windows.Forms;


namespace PosTouch.Views.ChildViews.WriteOff
{
    public partial class GroupPurchaseProductView : MetroPanel 
    {
        public GroupPurchaseProductView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the labels it changes are created there
            // and are still null before it.
            UpdateLocalize();
        }
        private void UpdateLocalize()
        {
            this.lblQuantity.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 14f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Text = PeltaLin.LocalizeExtensions.Localize("商品名称");
        }
    }
}
