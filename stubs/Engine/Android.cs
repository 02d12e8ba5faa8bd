// Stands in for Unity's Android bridge and the device behind it: the activity runs runnables at once,
// and the locale's language comes from the LANG environment variable (en without one).
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject();
        }

        public T Get<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject();
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread")
            {
                ((AndroidJavaRunnable)args[0])();
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getLanguage")
            {
                string lang = Environment.GetEnvironmentVariable("LANG");
                return (T)(object)(string.IsNullOrEmpty(lang) ? "en" : lang.Split('_', '.')[0]);
            }
            return (T)(object)new AndroidJavaObject();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
