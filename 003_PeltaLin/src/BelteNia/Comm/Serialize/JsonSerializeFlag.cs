/*
 * Option bits that are powers of two, so they combine with the | operator, and Default (0) sets
 * none.
 */
namespace BelteNia.Comm.Serialize {

	[System.Flags]
	public enum JsonSerializeFlag {
		Default = 0,
		WriteClassType = 1,
		WriteValueType = 2,
		IgnoreQuoteName = 4,
		UseIndent = 8,
		EscapeSpecialChar = 16,
	}
}
