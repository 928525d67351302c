/*
 * Creates the remark row, then localizes the fonts and texts of both labels. This includes the
 * sample remark shown until a binding replaces it.
 */
using System.Drawing;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin;
using FenreLor.Controls;


namespace PosTouch.Views.ChildViews.WriteOff
{
    public partial class GroupPurchaseRemarkView : MetroPanel 
    {
        public GroupPurchaseRemarkView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates lblRemark and metroLabel1. In the
            // reverse order these fields would still be null.
            UpdateLocalize();
        }
        private void UpdateLocalize()
        {
            this.lblRemark.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRemark.Text = PeltaLin.LocalizeExtensions.Localize("这里是简短的备注内容");
            this.metroLabel1.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 14f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = PeltaLin.LocalizeExtensions.Localize("备注");
        }
    }
}
