namespace MelriRia
{
	/// <summary>
	/// NONE (0) is the face-down card; ACE to KING are 1 to 13, so decks and piles cast 1..13
	/// straight to a value. TWO_WILD is the deuces-wild two, kept outside ACE..KING.
	/// </summary>
	public enum eCardValue
	{
		NONE,
		ACE,
		TWO,
		THREE,
		FOUR,
		FIVE,
		SIX,
		SEVEN,
		EIGHT,
		NINE,
		TEN,
		JACK,
		QUEEN,
		KING,
		TWO_WILD
	}
}
