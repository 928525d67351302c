/*
 * Lists barcode symbologies for label printers, including check-digit and 2- or 5-digit add-on
 * variants of several codes.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum LabelBarcodeType
    {
        /// <summary>
        /// Values are implicit and start at 0 for Code_128, so member order defines every number.
        /// </summary>
        Code_128,
        Code_128M, //calculate check digit only  
        EAN_128,
        Interleaved_2_of_5,
        Interleaved_2_of_5_with_check_digit,
        Code_39,
        Code_39_with_check_digit,
        Code_93,
        EAN_13,
        EAN_13_with_2_digits_addon,
        EAN_13_with_5_digits_addon,
        EAN_8,
        EAN_8_with_2_digits_addon,
        EAN_8_with_5_digits_addon,
        Codabar,
        Postnet,
        China_Post_Code,
        UPCA,
        UPCA_with_2_digits_addon,
        UPCA_with_5_digits_addon,
        UPCE,
        UPCE_with_2_digits_addon,
        UPCE_with_5_digits_addon
    }
}
