/// <summary>
/// Names error codes, assigning user cancellation its specific numeric value.
/// </summary>
public enum Error
{
	UserCancelled = 1223
}
