/*
 * Callback type with no parameters and no return value.
 */
namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
}
