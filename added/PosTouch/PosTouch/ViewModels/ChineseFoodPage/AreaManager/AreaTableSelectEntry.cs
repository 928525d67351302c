namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager
{
    /// <summary>The screen that opened the area-table picker (AreaTableSelectViewModel.Entry).</summary>
    public enum AreaTableSelectEntry
    {
        /// <summary>换台: move a table's order to another table.</summary>
        HuanTai,
        /// <summary>转菜: move dishes to another table.</summary>
        ZhuanCai,
        /// <summary>取消预结: only the pre-settled tables are offered.</summary>
        CancelPreOrder,
        /// <summary>拆台: a second party is opened on a table in use.</summary>
        ChaiTai
    }
}
