/*
 * Message bus kinds; PrintError is the only member, with value zero.
 */
namespace PeltaLin.Domain.Events
{
	public enum MessageBusType
	{
		PrintError
	}
}
