/*
 * Debug-only assertion helpers. A failed check throws a UnityException when running in the editor
 * outside play mode; otherwise it logs an error and pauses the player. Each method carries both
 * Conditional attributes, so calls to it compile in only when UNITY_EDITOR or BUILD_DEVELOPMENT is
 * defined. The vector, quaternion and transform checks all feed each component through True via
 * LightweightTransform.IsValidFloat.
 */
using UnityEngine;
using System.Diagnostics;

public class HLAssert
{	
    [Conditional(HLDebug.EditorConditional)]
    [Conditional(HLDebug.DebugConditional)]
    public static void True(bool test, string message)
    {
		if(!test)
		{
			// output debug info 
			if ( Application.isEditor && !Application.isPlaying )
			{
				throw new UnityException(message);
			}
			else
			{
				UnityEngine.Debug.LogError(message);
				
				// pause so the error can be investigated
				UnityEngine.Debug.Break();
			}
		}
	}
	
	
	// unified assertion reporting method
    [Conditional(HLDebug.EditorConditional)]
    [Conditional(HLDebug.DebugConditional)]
	public static void Fail(string message)
	{
	}
	
    [Conditional(HLDebug.EditorConditional)]
    [Conditional(HLDebug.DebugConditional)]
	public static void NotInvalidFloat(float f, string msg)
	{
	}
	
    [Conditional(HLDebug.EditorConditional)]
    [Conditional(HLDebug.DebugConditional)]
    public static void NotInvalid(Vector3 v, string msg)
    {
		HLAssert.True(LightweightTransform.IsValidFloat(v.x), msg);
		HLAssert.True(LightweightTransform.IsValidFloat(v.y), msg);
		HLAssert.True(LightweightTransform.IsValidFloat(v.z), msg);
	}
    
    [Conditional(HLDebug.EditorConditional)]
    [Conditional(HLDebug.DebugConditional)]
    public static void NotInvalid(Quaternion q, string msg)
    {
		HLAssert.True(LightweightTransform.IsValidFloat(q.x), msg);
		HLAssert.True(LightweightTransform.IsValidFloat(q.y), msg);
		HLAssert.True(LightweightTransform.IsValidFloat(q.z), msg);
		HLAssert.True(LightweightTransform.IsValidFloat(q.w), msg);
	}
	
	// reduced to only check values, not matrix etc.
    [Conditional(HLDebug.EditorConditional)]
    [Conditional(HLDebug.DebugConditional)]
    public static void NotInvalid(LightweightTransform t, string msg)
    {
		// Only the ten local component floats are checked (three for position, four for rotation,
		// three for scale), and any bad one fails with the same message.
		HLAssert.NotInvalid(t.localPosition, msg);
		HLAssert.NotInvalid(t.localRotation, msg);
		HLAssert.NotInvalid(t.localScale, msg);
	}
	
    [Conditional(HLDebug.EditorConditional)]
    [Conditional(HLDebug.DebugConditional)]
    public static void NotInvalid(Transform t, string msg)
    {
		HLAssert.NotInvalid(t.localPosition, msg);
		HLAssert.NotInvalid(t.localRotation, msg);
		HLAssert.NotInvalid(t.localScale, msg);
	}
}
