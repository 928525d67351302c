using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 分页模板容器缓存生成器专用的模板
    /// </summary>
    public class PaginationItemTemplate : DataTemplate
    {
        public PaginationItemTemplate()
        {

        }

        /// <summary>
        /// 获取或设置当前data template的唯一id
        /// </summary>
        public string Id { get; set; }
    }
}
