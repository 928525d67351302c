/*
 * Before-field-writing and after-field-writing hooks, each receiving the object's IJsonObjectInfo.
 */
namespace BelteNia.Comm.Serialize {
	public interface IJsonFieldsWriter {
		void BeforeWriteFields(IJsonObjectInfo info);

		void AfterWriteFields(IJsonObjectInfo info);
	}
}
