/*
 * Tints a reward element's images according to its display state, using a list of per-state colour
 * blocks. That list comes either from the master colours' defaults, fetched through
 * ProgressLadderManager, or from a character's own reward colours. One of those two setters must
 * run before SetColourMode, which reads the list. ExecuteInEditMode lets the component run in the
 * editor as well.
 */
using SonicDash.Progress;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class RewardColours : MonoBehaviour
{
	[SerializeField]
	Image m_edgeSprite;

	[SerializeField]
	Image m_innerSprite;

	[SerializeField]
	Image m_dropShadowSprite;

	[SerializeField]
	Image m_prizeBoxImage;

	[System.NonSerialized]
	public List<ProgressLadderMasterColours.ProgressLadderRewardColoursListElement> m_colours = null;

	[System.NonSerialized]
	public ProgressLadderMasterColours m_masterColours;

	public void SetDefaultColours()
	{
		// The master colours are looked up only when not already set, so a value assigned to the
		// public field beforehand is used as is.
		if(m_masterColours == null)
			m_masterColours = MonoSingleton<ProgressLadderManager>.Instance.GetMasterColours();

		m_colours = m_masterColours.GeDefaultRewardColours();
	}

	public void SetColoursFromCharacter(SonicDash.Player.Components.TeamSwapCharacterInformation characterInfo)
	{
		m_colours = characterInfo.m_progressLaddderRewardColours;
	}

	public void SetColourMode(ProgressLadderDisplayItem.ElementState state)
	{
		ProgressLadderMasterColours.ProgressLadderRewardColoursListElement colourBlock = null;
		// The first entry whose state matches is used and later duplicates are ignored; with no
		// match, no image is changed.
		for(int i = 0; i < m_colours.Count; ++i)
		{
			if(m_colours[i].state == state)
			{
				colourBlock = m_colours[i];
				break;
			}
		}
		if(colourBlock != null)
		{
			// Each image reference is optional, and unassigned ones are skipped.
			if(m_edgeSprite)
				m_edgeSprite.color = colourBlock.colours.m_edgeColour;

			if(m_innerSprite)
				m_innerSprite.color = colourBlock.colours.m_innerColour;

			if(m_dropShadowSprite)
				m_dropShadowSprite.color = colourBlock.colours.m_dropShadowColour;

			if(m_prizeBoxImage)
			{
				m_prizeBoxImage.material = colourBlock.colours.m_prizeBoxMaterial;
				m_prizeBoxImage.color = colourBlock.colours.m_prizeBoxTint;
			}
		}
	}
}
