// Unity stand-in: the Java bridge. Calls go by method name to the C# stand-in of the Android side
// (Android/UnityPlayerActivity.cs).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object target;

        internal AndroidJavaObject(object target) { this.target = target; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(methodName, args);
        }

        object Invoke(string methodName, object[] args)
        {
            // Looks up a C# method by name; Unity calls the Java method over JNI and reports a
            // failed call as AndroidJavaException, not MissingMethodException.
            var method = target.GetType().GetMethod(methodName);
            if (method == null) throw new MissingMethodException(target.GetType().Name, methodName);
            return method.Invoke(target, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) : base(null) { this.className = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject(UnityPlayerActivity.Current);
            throw new MissingFieldException(className, fieldName);
        }
    }
}
