namespace MelriRia
{
	/// <summary>
	/// Marks side-experience odds that can be switched to debug odds. Only some of them have a
	/// SetOddsToDebug method, and nothing calls it through this interface, so it has no members.
	/// </summary>
	public interface ISideExperienceOddsDebug
	{
	}
}
