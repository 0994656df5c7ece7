/*
 * Wraps Unity's Debug logging so every message starts with the frame it was written on, which lets
 * log lines be matched to frames. Unlike HLAssert, these wrappers compile in only under
 * BUILD_DEVELOPMENT. Each one passes its message through Process and then hands it to the matching
 * Debug method, along with any context object.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class HLOutput : MonoBehaviour
{
	// add a frame count to the beginning of all output
	// useful when attempting to match frame up with log
	// can disable if needed
	private const bool AddFrameCount = true;

	[Conditional(HLDebug.DebugConditional)]
	public static void Log(object message)
	{
		Debug.Log(Process(message));
	}   	   	

	[Conditional(HLDebug.DebugConditional)]
	public static void Log(object message, UnityEngine.Object context)
	{
		Debug.Log(Process(message), context);
	}   	   	
	
	
	[Conditional(HLDebug.DebugConditional)]
	public static void LogWarning(object message)
	{
		Debug.LogWarning(Process(message));
	}
	
	[Conditional(HLDebug.DebugConditional)]
	public static void LogWarning(object message, UnityEngine.Object context)
	{
		Debug.LogWarning(Process(message), context);
	}
       
	
	[Conditional(HLDebug.DebugConditional)]
	public static void LogError(object message)
	{
		Debug.LogError(Process(message));
	}
   
	[Conditional(HLDebug.DebugConditional)]
	public static void LogError(object message, UnityEngine.Object context)
	{
		Debug.LogError(Process(message), context);
	}
   

	/// <summary>
	/// For example, message "Hit" on frame 120 becomes "120: Hit". A null message formats as an
	/// empty string, giving "120: ".
	/// </summary>
	private static object Process(object message)
    {
        string returnMessage;
        returnMessage = string.Format("{0}: {1}", UnityEngine.Time.frameCount, message);
            
        return returnMessage;
    }
}
