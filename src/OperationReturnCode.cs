/// <summary>
/// Return code of an operation that succeeded.
/// </summary>
public static class OperationReturnCode {
	public const short OK = 0;
}
