/// <summary>
/// Enumerates installation detection results, the applying phase, and success or failure outcomes.
/// </summary>
public enum InstallationState
{
	Initializing,
	DetectedAbsent,
	DetectedPresent,
	DetectedNewer,
	Applying,
	Applied,
	Failed
}
