/*
 * Lays out a RectTransform per character. On each character change, the anchored position, z
 * rotation, scale, pivot, anchors and size each become the default value plus the selected
 * character's offset. The parameterless override only calls the base implementation.
 */
using SonicDash.Constants;
using System;
using UnityEngine;
using SonicDash.Utils;

namespace SonicDash.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(PropertyBinding))]
	public class BoundImageOffsets : BoundPropertyModifier
	{
		[Serializable]
		protected class PropertyOffset
		{
			public CharacterDefines.Type m_character;
			public float m_xPosition;
			public float m_yPosition;
			public float m_rotation;
			public float m_xScale;
			public float m_yScale;
			public float m_xAnchorMin;
			public float m_xAnchorMax;
			public float m_yAnchorMin;
			public float m_yAnchorMax;
			public float m_xPivot;
			public float m_yPivot;
			public float m_width;
			public float m_height;
		}

		[SerializeField]
		private BoundImageOffsets.PropertyOffset m_defaultValues = new BoundImageOffsets.PropertyOffset();

		[SerializeField]
		private BoundImageOffsets.PropertyOffset[] m_offsets = new BoundImageOffsets.PropertyOffset[EnumUtilities.GetCount<CharacterDefines.Type>()];

		public override void OnCharacterChange()
		{
			base.OnCharacterChange();
		}

		public override void OnCharacterChange(CharacterDefines.Type character)
		{
			RectTransform rectTransform = base.GetComponent<RectTransform>();
			// The enum cast selects the offset entry; a value at or beyond the array length throws
			// IndexOutOfRangeException.
			int characterIndex = (int)character;
			rectTransform.anchoredPosition = new Vector2(this.m_defaultValues.m_xPosition + this.m_offsets[characterIndex].m_xPosition, this.m_defaultValues.m_yPosition + this.m_offsets[characterIndex].m_yPosition);
			// Only the z angle is replaced; the x and y angles keep their current values.
			rectTransform.localEulerAngles = new Vector3(rectTransform.localEulerAngles.x, rectTransform.localEulerAngles.y, this.m_defaultValues.m_rotation + this.m_offsets[characterIndex].m_rotation);
			// Scale offsets add to the defaults like every other field, so a default x scale of 1
			// with an offset of 0.2 gives 1.2, while a default and offset of 0 collapse the image.
			rectTransform.localScale = new Vector3(this.m_defaultValues.m_xScale + this.m_offsets[characterIndex].m_xScale, this.m_defaultValues.m_yScale + this.m_offsets[characterIndex].m_yScale, 1f);
			rectTransform.pivot = new Vector2(this.m_defaultValues.m_xPivot + this.m_offsets[characterIndex].m_xPivot, this.m_defaultValues.m_yPivot + this.m_offsets[characterIndex].m_yPivot);
			rectTransform.anchorMin = new Vector2(this.m_defaultValues.m_xAnchorMin + this.m_offsets[characterIndex].m_xAnchorMin, this.m_defaultValues.m_yAnchorMin + this.m_offsets[characterIndex].m_yAnchorMin);
			rectTransform.anchorMax = new Vector2(this.m_defaultValues.m_xAnchorMax + this.m_offsets[characterIndex].m_xAnchorMax, this.m_defaultValues.m_yAnchorMax + this.m_offsets[characterIndex].m_yAnchorMax);
			rectTransform.sizeDelta = new Vector2(this.m_defaultValues.m_width + this.m_offsets[characterIndex].m_width, this.m_defaultValues.m_height + this.m_offsets[characterIndex].m_height);
		}
	}
}
