// Engine stand-in: AndroidJavaException, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}
