/*
 * Describes one scanned image and its labelled boxes. It holds the file name and path, the pixel
 * size, and a list of detail entries, each with a barcode, name, bounding box, original barcode
 * and manual delete and add flags.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects {
    public class AIScanOperationLog {
        public string filename { get; set; }

        public string filepath { get; set; }

        public AIScanOperationLogSize size { get; set; }

        public List<AIScanOperationLogDetail> boxs { get; set; }
    }

    public class AIScanOperationLogSize {
        public int width { get; set; }

        public int height { get; set; }

        /// <summary>
        /// depth is 3 unless set. A size built with only width and height keeps depth 3.
        /// </summary>
        public int depth { get; set; } = 3;
    }

    public class AIScanOperationLogDetail {
        public string barcode { get; set; }

        public string name { get; set; }

        public Bndbox bndbox { get; set; }

        /// <summary>
        /// originalBarcode是替换之前的条码
        /// </summary>
        public string originalBarcode { get; set; }

        /// <summary>
        /// 手动删除的商品标记
        /// </summary>
        public int manuallyDelete { get; set; }

        /// <summary>
        /// 手动添加的商品，此商品是之前不存在的
        /// </summary>
        public int manuallyAdd { get; set; }
    }


    /// <summary>
    /// Box corners are stored as floats. Nothing here checks that xmin is below xmax or that ymin
    /// is below ymax.
    /// </summary>
    public class Bndbox {
        public float xmin { get; set; }

        public float ymin { get; set; }

        public float xmax { get; set; }

        public float ymax { get; set; }
    }
}
