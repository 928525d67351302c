/*
 * Declares image-based product recognition that finds and checks product areas, plus recording of
 * replacement and addition history.
 */
namespace PeltaLin.Domain.Services
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;
    using System.Drawing;

    public interface IAIProductServices : IBaseServices
    {
        /// <summary>
        /// Takes a source image, a byte buffer and x and y coefficients. It hands back a new image,
        /// the recognised areas and a message through out parameters, and reports success as the
        /// boolean.
        /// </summary>
        bool FindProduct(Image sourceImage, byte[] buffer,
            float xCoefficient, float yCoefficient,
            out Image image, out IEnumerable<ProductImageRecognitionResponseModel> productAreas, out string msg);
        /// <summary>
        /// Takes the same area type that FindProduct returns and gives back an Image.
        /// </summary>
        Image CheckProductInImage(Image source, IEnumerable<ProductImageRecognitionResponseModel> productAreas);
        /// <summary>
        /// 更新动态商品替代历史数据
        /// </summary>
        /// <param name="aIProductReplaceHistroy"></param>
        /// <returns></returns>
        bool UpdateAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistroy);

        /// <summary>
        /// 更新添加新商品历史数据
        /// </summary>
        /// <param name="aIProductReplaceHistroy"></param>
        /// <returns></returns>
        bool UpdateAIProductAddHistory(AIProductAddHistory aIProductReplaceHistroy);
    }
}
