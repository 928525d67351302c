using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit data grid: numbers its rows through <see cref="DataGridExHelper"/>.Index
    /// (1-based), kept current as rows are loaded and recycled.
    /// </summary>
    public class DataGridEx : DataGrid
    {
        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            DataGridExHelper.SetIndex(e.Row, e.Row.GetIndex() + 1);
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            for (var i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is DataGridRow row)
                {
                    DataGridExHelper.SetIndex(row, i + 1);
                }
            }
        }
    }
}
