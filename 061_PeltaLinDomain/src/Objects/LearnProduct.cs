using System.Collections.Generic;

namespace PeltaLin.Domain.Objects {
    /// <summary>
    /// Holds the state of one learning session: the labelled image, its scale to the window and the
    /// recognised areas.
    /// </summary>
    public class LearnProduct {
        /// <summary>
        /// 标注图片对象
        /// </summary>
        public System.Drawing.Image baseImage { get; set; }

        /// <summary>
        /// 标注图片大小
        /// </summary>
        public byte[] buffer { get; set; }

        /// <summary>
        /// 窗口宽度与图片宽度比率
        /// </summary>
        public float xCoefficient { get; set; }

        /// <summary>
        /// 窗口高度与图片高度比率
        /// </summary>
        public float yCoefficient { get; set; }

        /// <summary>
        /// 学习商品对象
        /// </summary>
        public Product product { get; set; }

        /// <summary>
        /// 识别图片所得到的大框,小框
        /// </summary>
        public List<ProductImageRecognitionResponseModel> ProductAreas {
            // Holds both the large and the small boxes returned for the image.
            get;
            set;
        }
    }
}
