// Stand-in for the engine's Android Java bridge: only compiled; the platform is never Android here.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException("Android only"); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException("Android only"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
