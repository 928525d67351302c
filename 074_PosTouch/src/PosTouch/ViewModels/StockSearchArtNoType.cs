using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

using PosTouch.ViewModels.Stock;

using System.Linq.Expressions;
using System.Windows;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 商品库存查询类型枚举
    /// </summary>
    public enum StockSearchArtNoType
    {
        /// <summary>
        /// 商品库存查询类型枚举：点击主界面
        /// </summary>
        MainView=0,

        /// <summary>
        /// 商品库存查询类型枚举：点击退货界面
        /// </summary>
        Refund =1
    }
}
