/*
 * Builds a sliding offer visual from any number of string tags, including none.
 */
namespace MelriRia
{
	public interface ISlidingOfferVisualController
	{
		void Construct(params string[] tags);
	}
}
