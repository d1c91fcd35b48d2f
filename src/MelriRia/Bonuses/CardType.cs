/*
 * Card outcome kinds SCORE, AGAIN and END, valued 0, 1 and 2.
 */
namespace MelriRia.Bonuses
{
	public enum CardType
	{
		SCORE,
		AGAIN,
		END
	}
}
