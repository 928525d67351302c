using PeltaLin.CheckoutManage;
using PeltaLin.Core;
using PosTouch.Views;
using System.Drawing;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// 该模型主要用于绑定搜索到的商品项
    /// </summary>
    public interface IProductItemViewModel : IEnableItemsBinding
    {
        /// <summary>
        /// 标题
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// 系统价格 
        /// </summary>
        decimal SystemPrice { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        Image ProductImage { get; set; }
        /// <summary>
        /// 获取图片路径
        /// </summary>
        string GetProductImagePath();
        /// <summary>
        /// 用于刷新当前模型数据的命令
        /// </summary>
        IViewCommand SelectCommand { get; }

        /// <summary>
        /// 设置产品图
        /// </summary>
        /// <param name="img"></param>
        void SetProductWithoutRefreshUI(Image img);
    }
}
