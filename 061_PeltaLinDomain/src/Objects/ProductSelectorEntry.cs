namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Values 0 to 4 are explicit; AIProductEntry is 4.
    /// </summary>
    public enum ProductSelectorEntry
    {
        ProductEntry = 0,
        ImageEntry = 1,
        NullBarcodeEntry = 2,
        SearchKeyEntry = 3,

        AIProductEntry = 4,
        MixAndMatch = 5,
        ProductInfo = 31001,
        Image = 31002,
        None = 31003,

        // Member the shoppingcart module (052) names: a product chosen without the preview.
        NoPreview = 27201,

        // Members the product module's AI scan view names: the recognise button and a whole scan batch.
        AiRecognitionBtn = 37500,
        AiBatch = 37501,

        // Member the goods-received screen (053 InventoryWindow) names: a product taken by a scanned barcode (s7inventory range).
        Barcode = 42500,
    }
}
