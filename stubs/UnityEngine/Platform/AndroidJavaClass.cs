/*
 * Engine stand-in: a Java class from a plug-in. The game's Java plug-ins are absent, so looking
 * one up fails with AndroidJavaException as on a device without the class.
 */
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
