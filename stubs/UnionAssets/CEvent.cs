// Stand-in of Union Assets' CEvent: the event object passed to DataEventHandlerFunction handlers.
namespace UnionAssets.FLE
{
    public class CEvent { }
}
