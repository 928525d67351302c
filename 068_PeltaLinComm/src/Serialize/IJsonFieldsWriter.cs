/*
 * Two hooks taking IJsonObjectInfo, placed before and after field writing by their names.
 */
namespace PeltaLin.Comm.Serialize {
    public interface IJsonFieldsWriter {
        void BeforeWriteFields(IJsonObjectInfo info);
        void AfterWriteFields(IJsonObjectInfo info);
    }
}
