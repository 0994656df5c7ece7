/*
 * A generic base that keeps one instance of T in the static Instance property. The first instance
 * to run Awake claims it, and any later one destroys its own GameObject. Code that starts before
 * that Awake can wait in a coroutine on WaitOnInstance.
 */
using UnityEngine;
using System.Collections;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get;
        private set;
    }

        // Wait on instance being initialized frame by frame
    public static IEnumerator WaitOnInstance()
    {
        while (Instance == null)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Subclasses that override this must call base.Awake, or Instance is never set. Outside play
    /// mode only DestroyImmediate is allowed, which is why the branch exists.
    /// </summary>
    protected virtual void Awake()
    {
        if ( Instance == null )
        {
            Instance = this as T;
        }
        else
        {
			if( Application.isPlaying )
			{
				Destroy( gameObject );
			}
			else
			{
				DestroyImmediate( gameObject );
			}
        }
    }
    
    // Only use this if you really know what you are doing or in the Editor
    public void DestoryInstance()
    {
		// Destroy is deferred to the end of the frame, but Instance is cleared at once, so another
		// object can claim it within the same frame.
		Destroy(this.gameObject);
		Instance = null;
    }
}
