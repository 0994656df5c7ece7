/*
 * Component exposing a public, parameterless TriggerSmashMode method for other code to call.
 */
using UnityEngine;
using SonicDash.Constants;
using Totem;
using SonicDash.UI;

namespace SonicDash.DebugMenu
{
	public class DebugSmashMode : MonoBehaviour
	{

		public void TriggerSmashMode()
		{

		}

	}
}
