/*
 * Unity layer names are kept as string constants so they can be passed to name-based layer
 * lookups; a few values contain spaces (for example "Ignore Raycast"), so the value is not always
 * the same as the identifier.
 */
using UnityEngine;

namespace SonicDash.Utils
{
	public class LayerNames
	{
		public const string Default = "Default";
		public const string TransparentFX = "TransparentFX";
		public const string IgnoreRaycast = "Ignore Raycast";
		public const string Water = "Water";
		public const string UI = "UI";	
		public const string Track = "Track";
		public const string DebugUI = "Debug UI";
		public const string MenuUI = "Menu UI";
		public const string Player = "Player";
		public const string BackgroundUI = "Background UI";
		public const string ParticlesUI = "Particles UI";
		public const string DialogUI = "Dialog UI";
		public const string Boot = "Boot";
		public const string Character = "Character";
	}
}
