/*
 * Defines a card deck that can be shuffled and returns a card from Top.
 */
namespace MelriRia
{
	public interface IVideoPokerDeck
	{
		VideoPokerCard Top();

		void Shuffle();
	}
}
