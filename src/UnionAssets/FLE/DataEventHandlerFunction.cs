/*
 * Callback type that takes a CEvent and returns nothing.
 */
namespace UnionAssets.FLE
{
	public delegate void DataEventHandlerFunction(CEvent e);
}
