using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Pet
{
    /// <summary>
    /// The tiles of a member's pets or family members in the member detail (ucCustomerDetail): a list view whose
    /// items take their picture from Images by their ImageIndex (pets: cat, dog, other and their lit forms; baby,
    /// pregnancy and family pictures), drawn ImageSize large with the item's text beside it. A click on an item raises
    /// ItemClick.
    /// </summary>
    public class cPetList : ListView
    {
        private Image[] images = new Image[0];

        public event ListViewItemSelectionChangedEventHandler ItemClick;

        public Image[] Images
        {
            get { return images; }
            set
            {
                images = value ?? new Image[0];
                Invalidate();
            }
        }

        public Size ImageSize { get; set; }

        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            base.OnItemSelectionChanged(e);
            ItemClick?.Invoke(this, e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            base.OnDrawItem(e);
            var bounds = e.Bounds;
            var image = e.Item.ImageIndex >= 0 && e.Item.ImageIndex < images.Length ? images[e.Item.ImageIndex] : null;
            var size = ImageSize.IsEmpty ? new Size(bounds.Height, bounds.Height) : ImageSize;
            if (image != null)
            {
                e.Graphics.DrawImage(image, new Rectangle(bounds.X, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height));
            }
            var textBounds = new Rectangle(bounds.X + size.Width + 8, bounds.Y, bounds.Width - size.Width - 8, bounds.Height);
            TextRenderer.DrawText(e.Graphics, e.Item.Text, Font, textBounds, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
