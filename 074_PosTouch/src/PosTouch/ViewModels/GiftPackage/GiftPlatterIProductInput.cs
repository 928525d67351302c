
/*
 * Callback contract a gift-platter product picker uses to report a selected product node, keyword
 * changes or a null-barcode pick.
 */
namespace PosTouch.ViewModels.GiftPackage
{
    /// <summary>
    /// 定义一个通知接口，将输入的产品系列化到搜索目标中，
    /// 这样做的目的使访问的通过该接口，实现实现松耦合
    /// </summary>
    public interface GiftPlatterIProductInput
    {
        void OnSelected(ProductSelectEntry entry, GiftPlatterProductNodeViewModel productNode);

        void OnSearchKeyChanged(string keyword);

        void OnNullBarcodeSelected();
    }
}
