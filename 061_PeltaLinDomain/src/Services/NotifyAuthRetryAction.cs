/*
 * Internal choice between retrying with the latest token and closing the unauthenticated
 * connection.
 */
namespace PeltaLin.Domain.Services
{
	internal enum NotifyAuthRetryAction
	{
		RetryWithLatestToken,
		CloseUnauthenticatedConnection,
	}
}
