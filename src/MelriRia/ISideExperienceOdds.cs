/*
 * Describes side-experience odds parsed from a JSON object, exposing a unique name, a data type
 * and an identifier.
 */
namespace MelriRia
{
	public interface ISideExperienceOdds
	{
		void Parse(JSONObject jsonObject);
		string getOddsUniqueName();
		SideExperienceDataType getDataType();
		string getOddsIdentifier();
	}
}
