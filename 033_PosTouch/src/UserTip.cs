/*
 * Holds one user tip: an id, a first-time flag with its own content, the normal content, an image
 * reference and display width and height.
 */
namespace PosTouch
{
    internal class UserTip
    {
        public int Id { get; set; }

        public bool IsFirst { get; set; }

        public string FirstContent { get; set; }

        public string Content { get; set; }

        public string TipImg { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
