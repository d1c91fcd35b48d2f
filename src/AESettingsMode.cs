/// <summary>
/// Two settings modes: Simple is zero, which makes it the default, and Advanced is one.
/// </summary>
public enum AESettingsMode
{
	Simple,
	Advanced
}
