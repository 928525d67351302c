// Stand-in for the AI recognition process manager (AIProductExpandServicesV4): it starts, watches and ends the
// recognition process on the till's computer (the recognizer that the AI product and local face recognition run
// in) and keeps its model folder. No such process can be had here and none is started: ending it (KillProcess,
// called before model files are replaced) has nothing to end, no model is installed (no version, no model type),
// nothing is backed up, restored, registered or deleted. Only what the built callers use is here.
using PeltaLin.Domain.Objects;
using PosTouch;

namespace PeltaLin.Domain.Services.Implementations
{
    public static partial class AIProductExpandServicesV4
    {
        /// <summary>The engine type the till is set to (the one the program keeps in GlobalProperty).</summary>
        public static AISettingsEnum AIScanEnumType
        {
            get { return GlobalProperty.AIScanEnumType; }
            set { GlobalProperty.AIScanEnumType = value; }
        }

        /// <summary>Whether the till is set to one of the 4.0 engines (the V4 engine types of AISettingsEnum).</summary>
        public static bool IsAIV4
        {
            get
            {
                switch (AIScanEnumType)
                {
                    case AISettingsEnum.AIFreshDllV4:
                    case AISettingsEnum.AIBakingDllV4:
                    case AISettingsEnum.AIDishesDllV4:
                    case AISettingsEnum.AIPlateDllV4:
                    case AISettingsEnum.AIRetailDllV4:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>Reads the recognition device's information from the process (none runs here: nothing is read).</summary>
        public static void GetAIDeviceInfo()
        {
        }

        /// <summary>Whether a model download is running (set by the callers around a download).</summary>
        public static bool IsDownloadModeing { get; set; }

        /// <summary>The folder a downloaded model is unpacked into before it replaces the installed one.</summary>
        public static string ModeDownloadTmpFolder { get; } = "TAIRecognizer_Download";

        /// <summary>Ends the recognition process so its model files can be replaced (none runs here).</summary>
        public static void KillProcess()
        {
        }

        /// <summary>The model folder of the recognizer (the folder TAIRecognizer loads from).</summary>
        public static string GetAIModeFileName()
        {
            return "TAIRecognizer";
        }

        /// <summary>The installed model's type (none installed here).</summary>
        public static string GetAIModeType()
        {
            return null;
        }

        /// <summary>The installed model's version (none installed here).</summary>
        public static string GetCurrentAIModeVersion()
        {
            return null;
        }

        /// <summary>Moves the model folder aside before an update (no model here: nothing is backed up).</summary>
        public static bool BackupAIRecognizerFolder(string modelPath, string backupFolderName)
        {
            return false;
        }

        /// <summary>Deletes the backup after a successful update (none was made).</summary>
        public static void SuccessDeleteBackupFolder()
        {
        }

        /// <summary>Puts the backup back after a failed update (none was made).</summary>
        public static void FailRestoreBackupFolder(string modeFileName)
        {
        }

        /// <summary>Registers the new model with the recognition process (none runs here).</summary>
        public static void AiToolRegister()
        {
        }

        /// <summary>Removes a product's learnt images from the recognizer (nothing is learnt here).</summary>
        public static bool DeleteAIData(string barcode)
        {
            return false;
        }
    }
}
