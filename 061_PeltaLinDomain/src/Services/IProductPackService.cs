using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Assembling and disassembling combination products changes stock for the parts and for the
    /// whole.
    /// </summary>
    public interface IProductPackService : IBaseServices
    {
        /// <summary>
        /// 组装商品
        /// </summary>
        /// <param name="packProductRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool PackProduct(PackProductRequestModel packProductRequestModel, out string msg);

        /// <summary>
        /// 拆分商品
        /// </summary>
        /// <param name="unPackProductRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UnpackManually(UnPackProductRequestModel unPackProductRequestModel, out string msg);

        /// <summary>
        /// 拆包商品
        /// </summary>
        /// <param name="packProductRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        PackProductResponseModel PackProductFotStocktaking(PackProductRequestModel packProductRequestModel, out string msg);
    }
}
