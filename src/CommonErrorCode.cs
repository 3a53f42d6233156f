/// <summary>
/// The server's error_code values that mean the same for every call.
/// </summary>
public enum CommonErrorCode
{
	kSuccess = 0,
}
