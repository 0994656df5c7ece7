/*
 * Holds the inspector-authored default colour sets for the progress ladder, with one list each for
 * panels, rewards and text. Each list element pairs a display state with a colour bundle and a
 * label. Consumers search a list for the entry matching an ElementState, as RewardColours does for
 * reward colours. The getters hand back the serialized lists themselves rather than copies, so a
 * change made through one caller is seen by every other user of the same component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SonicDash.Progress
{
	public class ProgressLadderMasterColours : MonoBehaviour
	{
		[SerializeField]
		List<ProgressLadderPanelColoursListElement> m_defaultPanelColours;

		[SerializeField]
		List<ProgressLadderRewardColoursListElement> m_defaultRewardColours;

		[SerializeField]
		List<ProgressLadderTextColoursListElement> m_defaultTextColours;									

		/// <summary>
		/// Colour bundle for a ladder panel: corner, background fade, border, background sprite and
		/// key image settings.
		/// </summary>
		[Serializable]
		public class ProgressLadderPanelColours
		{
			/// <summary>
			/// Every colour here defaults to black, so a field left unset in the inspector renders
			/// black.
			/// </summary>
			public Color m_cornerEdgeColour = UnityEngine.Color.black;
			public Color m_cornerInnerColour = UnityEngine.Color.black;
			public Color m_backgroundFadeStart = UnityEngine.Color.black;
			public Color m_backgroundFadeEnd = UnityEngine.Color.black;
			public Color m_borderColour = UnityEngine.Color.black;
			public Sprite m_backgroundTexture;
			public Material m_keyImageShader;
			public Color m_keyImageTint = UnityEngine.Color.black;
		}

		[Serializable]
		public class ProgressLadderRewardColours
		{
			public Color m_edgeColour = UnityEngine.Color.black;
			public Color m_innerColour = UnityEngine.Color.black;
			public Color m_dropShadowColour = UnityEngine.Color.black;
			/// <summary>
			/// The prize box material and tint are applied together to the prize box image.
			/// </summary>
			public Material m_prizeBoxMaterial;
			public Color m_prizeBoxTint = UnityEngine.Color.black;
		}

		[Serializable]
		public class ProgressLadderTextColours
		{
			/// <summary>
			/// Text defaults to white, unlike the other bundles, which default to black.
			/// </summary>
			public Color m_TextColour = UnityEngine.Color.white;
		}

		[Serializable]
		public class ProgressLadderPanelColoursListElement
		{
			/// <summary>
			/// The name is only a label; RewardColours matches entries on state.
			/// </summary>
			public string m_name;
			public ProgressLadderPanelColours colours;
			public ProgressLadderDisplayItem.ElementState state;
		}

		[Serializable]
		public class ProgressLadderRewardColoursListElement
		{
			public string m_name;
			public ProgressLadderRewardColours colours;
			public ProgressLadderDisplayItem.ElementState state;			
		}

		[Serializable]
		public class ProgressLadderTextColoursListElement
		{
			public string m_name;
			public ProgressLadderTextColours colours;
			public ProgressLadderDisplayItem.ElementState state;
		}

		public List<ProgressLadderPanelColoursListElement> GetDefaultPanelColours()
		{
			return m_defaultPanelColours;
		}

		public List<ProgressLadderRewardColoursListElement> GeDefaultRewardColours()
		{
			return m_defaultRewardColours;
		}

		public List<ProgressLadderTextColoursListElement> GeDefaultTextColours()
		{
			return m_defaultTextColours;
		}
	}
}
