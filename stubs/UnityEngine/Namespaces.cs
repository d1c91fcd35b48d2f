// Stand-in of Unity namespaces that src/ imports without using their types; one empty type each so the using lines compile.
namespace UnityEngine.Assertions { public static class Assert { } }
namespace UnityEngine.SceneManagement { public static class SceneManager { } }
namespace UnityEngine.Serialization { public class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } } }
namespace UnityEngine.UI { public class Text : UnityEngine.Behaviour { } }
