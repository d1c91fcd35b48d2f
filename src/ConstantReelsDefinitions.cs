public partial class ConstantReelsDefinitions
{
	/// <summary>
	/// Marker value meaning a reel setting is variable rather than fixed.
	/// </summary>
	public const string VARIABLE = "VARIABLE";
}
