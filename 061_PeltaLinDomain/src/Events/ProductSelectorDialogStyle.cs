namespace PeltaLin.Domain.Events {
    /// <summary>
    /// 此枚举与UserControlType一一对应，两个枚举间建立关联关系
    /// </summary>
    public enum ProductSelectorDialogStyle { 
        /// <summary>
        /// 卡片列表
        /// </summary>
        CardListView,
        /// <summary>
        /// 搜索商品F5界面
        /// </summary>
        SearchProductF5View,

        // Member the ticket module (063) names.
        MessageBox,

        // Member the deposit exchange (074 Member/frmTakeDeposit.cs) names: the product is picked with the chooser.
        UseChooserToSelect,

        // Member the product search (074 SearchProductHelper.SearchProductByBarcode) names: the default chooser of a barcode's products.
        DefaultDialog,
    }
}
