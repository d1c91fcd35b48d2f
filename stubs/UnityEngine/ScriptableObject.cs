// Stand-in of Unity's ScriptableObject: a plain data object base (no messages are sent to it).
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
