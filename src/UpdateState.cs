/// <summary>
/// Enumerates update check progress and its current, available or failed outcomes.
/// </summary>
public enum UpdateState
{
    Unknown,
    Initializing,
    Checking,
    Current,
    Available,
    Failed
}
