/*
 * Holds the genie odds: display probability, spin cool-down and the minimum and maximum number of
 * wilds to change. The probability and cool-down are kept twice. The original fields hold the
 * configured values and the m_ fields hold the live ones, so debug mode can overwrite the live
 * pair and ResetOddsToOriginal can restore it. Parse reads the values from a JSON object whose
 * type matches the genie unique name, and falls back to built-in defaults if any field is missing.
 */
using System;

namespace MelriRia
{
	internal class GenieSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
	{
		/// <summary>
		/// Configured values that ResetOddsToOriginal restores; the live ones are
		/// m_experienceDisplayOdds and m_spinsCoolDown.
		/// </summary>
		private float originalExperienceDisplayOdds;
		private int originalspinsCoolDown;

		private float m_experienceDisplayOdds;
		private int m_spinsCoolDown;

		private int m_minNumOfWildsToChange;
		private int m_maxNumOfWildsToChange;

		public GenieSideExperienceOdds()
		{
			// Defaults go into the live fields and are copied to the originals, so both pairs
			// agree before any Parse.
			LoadDefaultOdds();
			originalExperienceDisplayOdds = m_experienceDisplayOdds;
			originalspinsCoolDown = m_spinsCoolDown;
        }

        public int minNumOfWildsToChange
        {
            get
            {
                return m_minNumOfWildsToChange;
            }
            set
            {
                m_minNumOfWildsToChange = value;
            }
        }

        /// <summary>
        /// Read-only, unlike the minimum; only LoadDefaultOdds and Parse write it.
        /// </summary>
        public int maxNumOfWildsToChange
        {
            get
            {
                return m_maxNumOfWildsToChange;
            }
        }

        public float ExperienceDisplayOdds
		{
			get
			{
				return m_experienceDisplayOdds;
			}
			set
			{
				m_experienceDisplayOdds = value;
			}
		}

		public int spinsCoolDown
		{
			get
			{
				return m_spinsCoolDown;
			}
			set
			{
				m_spinsCoolDown = value;
			}
		}

		public void Parse(JSONObject jsonObject)
		{
			bool allSucceeded = true;

			// If type is absent or names another experience, no field is read and allSucceeded
			// stays true, so the live pair is just reset to the current originals and nothing is
			// logged.
			if (JSONObjectExtensions.hasFieldOfType(jsonObject, "type", JSONObject.Type.STRING) && string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
			{
				// JSON numbers come back as floats and the int cast truncates, so 65.9 becomes 65.
				if (JSONObjectExtensions.hasFieldOfType(jsonObject, "spinsCoolDown", JSONObject.Type.NUMBER))
					originalspinsCoolDown = (int)jsonObject.GetField("spinsCoolDown").f;
				else
					allSucceeded = false;

				if (JSONObjectExtensions.hasFieldOfType(jsonObject, "ExperienceDisplayOdds", JSONObject.Type.NUMBER))
					originalExperienceDisplayOdds= jsonObject.GetField("ExperienceDisplayOdds").f;
				else
					allSucceeded = false;

				if (JSONObjectExtensions.hasFieldOfType(jsonObject, "minNumOfWildsToChange", JSONObject.Type.NUMBER))
					m_minNumOfWildsToChange = (int)jsonObject.GetField("minNumOfWildsToChange").f;
				else
					allSucceeded = false;

				if (JSONObjectExtensions.hasFieldOfType(jsonObject, "maxNumOfWildsToChange", JSONObject.Type.NUMBER))
					m_maxNumOfWildsToChange = (int)jsonObject.GetField("maxNumOfWildsToChange").f;
				else
					allSucceeded = false;
			}

			// Load defaults if the parsing failed at any stage
			if (!allSucceeded)
			{
				LogManager.sharedManager.LogError("Could Not Parse Genie Odds!");
				// Any missing or wrongly typed field discards every value parsed so far, including
				// the wild counts, in favour of the defaults.
				LoadDefaultOdds();
				originalExperienceDisplayOdds = m_experienceDisplayOdds;
				originalspinsCoolDown = m_spinsCoolDown;
			}

		    // Parsed values land in the originals; copying them to the live pair also ends any
		    // debug override.
		    m_experienceDisplayOdds = originalExperienceDisplayOdds;
		    m_spinsCoolDown = originalspinsCoolDown;
		}

		public string getOddsUniqueName()
		{
			return SideExperienceDataType.GENIE_SIDE_EXPERIENCE.ToString();
		}

		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.GENIE_SIDE_EXPERIENCE;
		}

		public string getOddsIdentifier()
		{
			return null;
		}

		/// <summary>
		/// Pair each call with ResetOddsToOriginal; a second call before the reset would store 0.8
		/// and 1 as the originals.
		/// </summary>
		public void SetOddsToDebug()
		{
		    originalExperienceDisplayOdds = m_experienceDisplayOdds;
		    originalspinsCoolDown = m_spinsCoolDown;

            m_experienceDisplayOdds = 0.8f;
            m_spinsCoolDown = 1;
		}

		public void ResetOddsToOriginal()
		{
		    m_spinsCoolDown = originalspinsCoolDown;
            m_experienceDisplayOdds = originalExperienceDisplayOdds;
		}

		/// <summary>
		/// Only odds and cool-down get saved originals; the wild counts are written straight to
		/// their fields.
		/// </summary>
		private void LoadDefaultOdds()
		{
			m_experienceDisplayOdds = 0.00769f;
			m_spinsCoolDown = 65;
			m_minNumOfWildsToChange = 4;
			m_maxNumOfWildsToChange = 6;
		}
	}
}
