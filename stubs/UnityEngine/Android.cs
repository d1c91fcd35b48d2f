// Stand-in of Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): there is no Java side, so every call does nothing and answers the default.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) => default;
        public T CallStatic<T>(string methodName, params object[] args) => default;
    }
}
