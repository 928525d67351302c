/*
 * Holds a product image record loaded from a data row by Create. The raw JPEG bytes are decoded to
 * a WPF ImageSource only when ImageSource is first read, and the result is cached in a private
 * field. While an image is cached, replacing ImageBuffer does not change what ImageSource returns.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects {
    public class AIProductImage {
        public long Id { get; set; }

        public string IdentityId { get; set; }

        public string Barcode { get; set; }

        public string Name { get; set; }

        public byte[] ImageBuffer { get; set; }

        public DateTime CreatedDate { get; set; }

        public System.Windows.Media.ImageSource ImageSource {
            get {
                // A null or failed decode leaves the cache empty, so each later read tries to
                // decode again.
                if (imageSource == null && ImageBuffer != null)
                    imageSource = ConvertToBitmapImage(ImageBuffer);
                return imageSource;
            }
        }

        System.Windows.Media.ImageSource imageSource;

        private System.Windows.Media.ImageSource ConvertToBitmapImage(byte[] bytearray) {
            try {
                if (bytearray.Length==0) {
                    return null;
                }
                using (var stream = new System.IO.MemoryStream(bytearray)) {
                    // OnLoad makes the decoder read all pixels now, so the frame stays usable
                    // after the using block disposes the stream. Only the first frame is returned.
                    System.Windows.Media.Imaging.JpegBitmapDecoder decoder = new System.Windows.Media.Imaging.JpegBitmapDecoder(stream, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                    return decoder.Frames[0];
                }
            }
            catch { }
            // Reached when the bytes are not a decodable JPEG or any other exception is thrown.
            // The error is swallowed and ImageSource yields null.
            return null;
        }

        internal static AIProductImage Create(DataRow row) {
            AIProductImage product = new AIProductImage {
                Barcode = row.GetValue<string>("Barcode"),
                IdentityId = row.GetValue<string>("identityId"),
                ImageBuffer = row.GetValue<byte[]>("ImageBuffer"),
                Id = row.GetValue<long>("id"),
                CreatedDate = row.GetValue<DateTime>("CreatedDate"),
                Name = row.GetValue<string>("name"),
            };
            return product;
        }
    }
}
