/*
 * Holds the name, success flag and message reported for one imported file.
 */
using PeltaLin.Core;

namespace PeltaLin.StockTakingModule
{
    public class ImportFileItemViewModel : Bindable
    {
        public string Name { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
}
