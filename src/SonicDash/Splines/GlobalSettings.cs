/*
 * Declares an empty serializable settings class that holds no fields or behaviour.
 */
using System;
using UnityEngine;
namespace SonicDash.Splines
{
	[Serializable]
	public class GlobalSettings
	{
	}
}
