/*
 * Engine stand-in: a Java object from a plug-in. The game's Java plug-ins are absent, so creating
 * one fails with AndroidJavaException as on a device without the class; every caller catches it.
 */
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        protected AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }
}
