/*
 * ConnectionError is retried up to three times; ScoreoidError returns at once.
 */
namespace Holoville.ConnectionLib
{
	public enum ResponseType
	{
		Success, ConnectionError, ScoreoidError
	}
}
