/*
 * Defines an info screen that takes a sprite collection for its symbols and a pay table for its
 * pay values.
 */
namespace MelriRia
{
	public interface IInfoScreen
	{
		void setSymbolSprites(tk2dSpriteCollectionData collection);
		void setPayValues(IPayTable paytable);
	}
}
