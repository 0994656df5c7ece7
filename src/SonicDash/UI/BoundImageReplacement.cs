/*
 * Swaps an Image's sprite per character, falling back to a PropertyBinding on the same object for
 * characters without a replacement. When the character has a sprite, the binding is disabled and
 * the sprite is assigned; otherwise the binding is re-enabled and UpdateTarget is called. Awake,
 * OnEnable and OnDisable each re-enable the binding when it is off.
 */
using SonicDash.Constants;
using SonicDash.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI
{
	[RequireComponent(typeof(PropertyBinding))]
	[RequireComponent(typeof(Image))]
	public class BoundImageReplacement : BoundPropertyModifier
	{
		[Serializable]
		protected class ImageReplacement
		{
			public CharacterDefines.Type m_character;
			public Sprite m_sprite;
		}

		[SerializeField]
		private PropertyBinding m_propertyBinding;

		private Image m_image;

		[SerializeField]
		private BoundImageReplacement.ImageReplacement[] m_replacementImages = new BoundImageReplacement.ImageReplacement[EnumUtilities.GetCount<CharacterDefines.Type>()];

		private void Awake()
		{
			base.Awake();
			if (this.m_propertyBinding == null)
			{
				this.m_propertyBinding = base.GetComponent<PropertyBinding>();
			}
			if (this.m_image == null)
			{
				this.m_image = base.GetComponent<Image>();
			}
			if (!this.m_propertyBinding.enabled)
			{
				this.m_propertyBinding.enabled = true;
			}
		}

		private void OnEnable()
		{
			if (!this.m_propertyBinding.enabled)
			{
				this.m_propertyBinding.enabled = true;
			}
			base.OnEnable();
		}

		private void OnDisable()
		{
			if (!this.m_propertyBinding.enabled)
			{
				this.m_propertyBinding.enabled = true;
			}
		}

		public override void OnCharacterChange()
		{
			base.OnCharacterChange();
		}

		public override void OnCharacterChange(CharacterDefines.Type character)
		{
			int characterIndex = (int)character;
			if (this.m_propertyBinding == null)
			{
				this.m_propertyBinding = base.GetComponent<PropertyBinding>();
			}
			if (this.m_replacementImages[characterIndex].m_sprite == null)
			{
				if (!this.m_propertyBinding.enabled)
				{
					this.m_propertyBinding.enabled = true;
				}
				this.m_propertyBinding.UpdateTarget();
				return;
			}
			if (this.m_characterInfo == null)
			{
				this.m_characterInfo = base.GetComponentInParent<SonicDash.Player.Components.TeamSwapCharacterInformation>();
			}
			// Disabling the binding before assigning keeps it switched off while the replacement
			// sprite is shown.
			this.m_propertyBinding.enabled = false;
			if (this.m_image == null)
			{
				this.m_image = base.GetComponent<Image>();
			}
			this.m_image.sprite = this.m_replacementImages[characterIndex].m_sprite;
		}
	}
}
