namespace PeltaLin.Domain.Objects.Payments
{
    public class BrandSettings
    {
        /// <summary>
        /// 供当前点菜温显示点菜全局的开关。
        /// </summary>
        public bool IsDisplayBrandBoxEnabled { get; set; }

        /// <summary>
        /// 控制是否显示点菜设置里面的点菜全局的设置内容。
        /// </summary>
        public bool IsDisplayBrandSettingContent { get; set; }

        /// <summary>
        /// 供餐饮点菜使用的开关。
        /// </summary>
        public bool IsAutoGenerateBrandEnabled { get; set; }

        /// <summary>
        /// 点菜前缀。
        /// </summary>
        public string BrandPrefix { get; set; }

        /// <summary>
        /// 开始前缀。
        /// </summary>
        public int? BrandMinValue { get; set; }

        /// <summary>
        /// 结束前缀。
        /// </summary>
        public int? BrandMaxValue { get; set; }
    }
}
