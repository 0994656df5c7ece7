/*
 * Holds the preprocessor symbol names that gate the debug helpers' Conditional attributes.
 */
using UnityEngine;

public class HLDebug
{
	public const string DebugConditional  = "BUILD_DEVELOPMENT";
	public const string EditorConditional = "UNITY_EDITOR";
}
