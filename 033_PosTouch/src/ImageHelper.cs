/*
 * Image utilities. One method draws one image on top of a copy of another, and the other downloads
 * a picture from a URL into memory and decodes it.
 */
using System.IO;
using System.Net;
using System.Drawing;

namespace PosTouch
{
    internal class ImageHelper
    {
        public static Bitmap GetMixImage(Image backImage, Image frontImage, Point point)
        {
            // Drawing goes onto a copy, so backImage stays unchanged; the result has backImage's
            // size.
            Bitmap bitmap = new Bitmap(backImage);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // frontImage is drawn at its own size with its top-left corner at point.
                g.DrawImage(frontImage, point);
            }
            return bitmap;
        }

        public static Image GetImage(string url)
        {
            Image image = null;
            // A null or empty URL returns null without sending any request.
            if (!string.IsNullOrEmpty(url))
            {
                WebRequest req = WebRequest.Create(url);
                WebResponse response = req.GetResponse();
                // read the data
                Stream s = response.GetResponseStream();
                byte[] read = new byte[1024];
                int offset = 0;
                MemoryStream mStream = new MemoryStream();
                {
                    // Copies the response in chunks of up to 1 KB until Read returns 0.
                    while ((offset = s.Read(read, 0, read.Length)) > 0)
                    {
                        mStream.Write(read, 0, offset);
                    }
                    // Rewinds so decoding starts at the first byte. The memory stream stays open,
                    // which Image.FromStream needs for the image's lifetime.
                    mStream.Seek(0, SeekOrigin.Begin);

                    image = Image.FromStream(mStream);
                }
            }
            return image;
        }
    }
}
