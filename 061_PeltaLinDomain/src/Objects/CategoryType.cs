namespace PeltaLin.Domain.Objects {
    /// <summary>
    /// Category is 0 and the default category type.
    /// </summary>
    public enum CategoryType {
        Category,//商品分类
        PassProduct,//次卡大分类
        ComboGroup,//套餐组大类
        AddCategory,//加的大类
        餐饮,
    }
}
