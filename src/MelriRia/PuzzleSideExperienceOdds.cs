/*
 * Holds the puzzle odds, which are the drop chance and the reward modifier. They start from
 * defaults of 10 and 0.01, and Parse replaces them from JSON.
 */
using MelriRia;

namespace MelriRia
{
public class PuzzleSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
{
    private int originalChanceToGetPiece;
    private float originalTotalBetModifier;

    public PuzzleSideExperienceOdds()
    {
        LoadDefaultOdds();
    }

    public int chanceToGetPiece { get; private set; }

    public float totalBetModifier { get; private set; }

    private void LoadDefaultOdds()
    {
        chanceToGetPiece = 10;
        totalBetModifier = 0.01f;
    }

    /// <summary>
    /// Values change only when the type field matches PUZZLE_EXPERIENCE. A different or missing
    /// type leaves the current values in place and logs no error.
    /// </summary>
    public void Parse(JSONObject jsonObject)
    {
        bool failed = false;
        if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) &&
            string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
        {
            if (jsonObject.hasFieldOfType("chanceToGetPiece", JSONObject.Type.NUMBER))
            {
                // The cast drops the fraction, so 12.7 becomes 12.
                chanceToGetPiece = (int)jsonObject.GetField("chanceToGetPiece").n;
            }
            else
            {
                failed = true;
            }

            if (jsonObject.hasFieldOfType("totalBetModifier", JSONObject.Type.NUMBER))
            {
                totalBetModifier = jsonObject.GetField("totalBetModifier").f;
            }
            else
            {
                failed = true;
            }
        }
        // A missing field resets both values to the defaults, even if the other field was parsed.
        if (failed)
        {
            LogManager.sharedManager.LogError("Could Not Parse Puzzle Odds!");
            LoadDefaultOdds();
        }

        // Recorded after any fallback, so these hold the values actually in effect.
        originalChanceToGetPiece = chanceToGetPiece;
        originalTotalBetModifier = totalBetModifier;
    }

    public string getOddsUniqueName()
    {
        return SideExperienceDataType.PUZZLE_EXPERIENCE.ToString();
    }

    public SideExperienceDataType getDataType()
    {
        return SideExperienceDataType.PUZZLE_EXPERIENCE;
    }

    public string getOddsIdentifier()
    {
        return null;
    }
}
}
