/*
 * Wraps one TableStatus object as the whole content of the model.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class ModifyTableStatusRequestModel
    {
        public TableStatus Status { get; set; }
    }
}
