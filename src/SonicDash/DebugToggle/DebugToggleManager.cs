/*
 * Declares a debug toggle manager as a MonoSingleton with no members of its own.
 */
using UnityEngine;
using Totem;

namespace SonicDash.DebugToggle
{
	public class DebugToggleManager : MonoSingleton<DebugToggleManager>
	{

	}
}
