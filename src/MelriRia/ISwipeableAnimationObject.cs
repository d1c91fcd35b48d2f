/*
 * Lets an animation object report whether it can be skipped.
 */
namespace MelriRia
{
	public interface ISwipeableAnimationObject
	{
		bool canBeSkipped();
	}
}
