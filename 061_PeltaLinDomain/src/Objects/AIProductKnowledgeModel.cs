/*
 * Display model for a product image, built either from a local AIProductImage or from a cloud
 * AIProductImageCloud record. It uses the same lazy JPEG decoding to a WPF ImageSource as
 * AIProductImage. Both Build overloads return an empty instance rather than null on null input, so
 * callers get Id 0 and null strings. The cloud overload maps imageId to IdentityId and, when no
 * bytes came with the record, loads them from an AIPicture folder under the application path.
 */
using System;

namespace PeltaLin.Domain.Objects {
    public class AIProductKnowledgeModel {
        public long Id { get; set; }

        public string IdentityId { get; set; }

        public string Barcode { get; set; }

        public string Name { get; set; }

        public byte[] ImageBuffer { get; set; }

        public DateTime CreatedDate { get; set; }

        public System.Windows.Media.ImageSource ImageSource {
            get {
                // Decoding runs only while the cache is empty. A null result is retried on the
                // next read.
                if (imageSource == null && ImageBuffer != null)
                    imageSource = ConvertToBitmapImage(ImageBuffer);
                return imageSource;
            }
        }

        System.Windows.Media.ImageSource imageSource;

        private System.Windows.Media.ImageSource ConvertToBitmapImage(byte[] bytearray) {
            try {
                if (bytearray.Length == 0) {
                    return null;
                }
                using (var stream = new System.IO.MemoryStream(bytearray)) {
                    // OnLoad copies the pixels before the using block disposes the stream.
                    System.Windows.Media.Imaging.JpegBitmapDecoder decoder = new System.Windows.Media.Imaging.JpegBitmapDecoder(stream, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                    return decoder.Frames[0];
                }
            }
            catch { }
            return null;
        }

        internal static AIProductKnowledgeModel Build(AIProductImage model) {
            if (model == null) {
                return new AIProductKnowledgeModel();
            }
            AIProductKnowledgeModel product = new AIProductKnowledgeModel {
                Barcode = model.Barcode,
                CreatedDate = model.CreatedDate,
                Id = model.Id,
                IdentityId = model.IdentityId,
                ImageBuffer = model.ImageBuffer,
                Name = model.Name
            };
            return product;
        }

        internal static AIProductKnowledgeModel Build(AIProductImageCloud model) {
            if (model == null) {
                return new AIProductKnowledgeModel();
            }
            AIProductKnowledgeModel product = new AIProductKnowledgeModel {
                Barcode = model.barcode,
                CreatedDate = model.createdDatetime,
                Id = model.id,
                IdentityId = model.imageId,
                ImageBuffer = model.ImageBuffer,
                Name = model.productName
            };
            // Null and zero-length buffers are treated alike. For imageId x, the file looked up is
            // ApplicationPath combined with AIPicture and x.
            if (model.ImageBuffer == null || model.ImageBuffer.Length == 0) {
                string dir = System.IO.Path.Combine(PosClientContext.ApplicationPath, "AIPicture");
                string path = System.IO.Path.Combine(dir, model.imageId);
                // A missing file is not an error: ImageBuffer keeps the null or empty value from
                // the record, and ImageSource then yields null.
                if (System.IO.File.Exists(path)) {
                    product.ImageBuffer = System.IO.File.ReadAllBytes(path);
                }
            }
            return product;
        }
    }
}
