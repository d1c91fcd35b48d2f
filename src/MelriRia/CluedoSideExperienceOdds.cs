/*
 * Carries the odds identifier that CluedoSideExperience switches: its special identifier while a
 * game runs and null after the game ends. Parse reads nothing, and both the unique name and the
 * data type are CLUEDO.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
	public class CluedoSideExperienceOdds : ISideExperienceOdds
	{
		public string OddsIdentifier { get; set; }

		public CluedoSideExperienceOdds()
		{

		}

		public void Parse(JSONObject jsonObject)
		{

		}

		public string getOddsUniqueName()
		{
			return SideExperienceDataType.CLUEDO.ToString();
		}

		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.CLUEDO;
		}

		public string getOddsIdentifier()
		{
			return OddsIdentifier;
		}
	}
}
