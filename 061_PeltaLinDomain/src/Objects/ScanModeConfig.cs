/*
 * Pairs a model version with the constant file name model.config.
 */
namespace PeltaLin.Domain.Objects
{
    public class ScanModeConfig
    {
        public const string ConfigFileName = "model.config";
        public string version { get; set; }
    }
}
